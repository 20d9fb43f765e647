using Galrivan.Mobile.Comms;
using Galrivan.Mobile.Comms.Utilities;
using System;
using System.IO;
using System.Net.WebSockets;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;

namespace Galrivan.Mobile.Field.Common.CoreApplication.ServerCommunications
{
    /// <summary>
    /// The framing of a session on its WebSocket, the same on both ends: each 003 message is one text
    /// frame (Message.ToBytes), the bytes of a transferred file are one binary message that follows its
    /// TransferCommand, gzipped when the command says IsCompressed.
    /// </summary>
    public static class SessionChannel
    {
        public static Task SendMessageAsync(WebSocket socket, object message, CancellationToken cancellationToken)
        {
            return socket.SendAsync(new Message(message).ToBytes(), WebSocketMessageType.Text, true, cancellationToken);
        }

        public static async Task<Message> ReceiveMessageAsync(WebSocket socket, CancellationToken cancellationToken)
        {
            var frame = await ReceiveAsync(socket, WebSocketMessageType.Text, cancellationToken).ConfigureAwait(false);
            return Message.FromBytes(new ArraySegment<byte>(frame));
        }

        /// <summary>
        /// The bytes as they go on the wire for a file: gzipped when compressed.
        /// </summary>
        public static byte[] GetWireBytes(byte[] fileBytes, bool isCompressed)
        {
            return isCompressed ? Compression.Zip(fileBytes) : fileBytes;
        }

        public static string ComputeHash(byte[] bytes)
        {
            using (var sha = SHA256.Create())
            {
                return Convert.ToBase64String(sha.ComputeHash(bytes));
            }
        }

        public static async Task SendFileBytesAsync(WebSocket socket, byte[] wireBytes, long start, CancellationToken cancellationToken)
        {
            int offset = (int)start;
            do
            {
                int count = Math.Min(Constants.BUFFER_SIZE, wireBytes.Length - offset);
                await socket.SendAsync(new ArraySegment<byte>(wireBytes, offset, count), WebSocketMessageType.Binary, offset + count >= wireBytes.Length, cancellationToken).ConfigureAwait(false);
                offset += count;
            }
            while (offset < wireBytes.Length);
        }

        /// <summary>
        /// Receives a file's bytes and checks them against the command's length and hash; returns the
        /// file as it was before compression.
        /// </summary>
        public static async Task<byte[]> ReceiveFileBytesAsync(WebSocket socket, long length, string fileHash, bool isCompressed, CancellationToken cancellationToken)
        {
            var wireBytes = await ReceiveAsync(socket, WebSocketMessageType.Binary, cancellationToken).ConfigureAwait(false);
            if (wireBytes.Length != length || (fileHash != null && fileHash != ComputeHash(wireBytes)))
            {
                throw new InvalidDataException("The file received does not match its length or hash");
            }
            return isCompressed ? Compression.Unzip(wireBytes) : wireBytes;
        }

        private static async Task<byte[]> ReceiveAsync(WebSocket socket, WebSocketMessageType expectedType, CancellationToken cancellationToken)
        {
            var buffer = new byte[Constants.BUFFER_SIZE];
            using (var received = new MemoryStream())
            {
                WebSocketReceiveResult result;
                do
                {
                    result = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), cancellationToken).ConfigureAwait(false);
                    if (result.MessageType == WebSocketMessageType.Close)
                    {
                        throw new WebSocketException(WebSocketError.ConnectionClosedPrematurely, "The other end closed the session");
                    }
                    if (result.MessageType != expectedType)
                    {
                        throw new InvalidDataException("Expected a " + expectedType + " frame, received " + result.MessageType);
                    }
                    received.Write(buffer, 0, result.Count);
                }
                while (!result.EndOfMessage);
                return received.ToArray();
            }
        }
    }
}
