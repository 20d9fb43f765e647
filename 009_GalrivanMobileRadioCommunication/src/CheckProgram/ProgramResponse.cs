using Galrivan.Mobile.Pnapi;

namespace Galrivan.Mobile.Radio.Communication.SRead.CheckProgram
{
    /// <summary>
    /// The response to a program command: the endpoint's values after programming, read like a
    /// check response.
    /// </summary>
    public class ProgramResponse : CheckResponse
    {
        public ProgramResponse() { }

        public ProgramResponse(PnapiRsp rsp) : base(rsp) { }
    }
}
