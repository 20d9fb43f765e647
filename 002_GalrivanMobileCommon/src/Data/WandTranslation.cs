using SQLite;

namespace Galrivan.Mobile.Common.Data
{
    /// <summary>
    /// Code table row that tells how a wand reading of a read type is translated.
    /// </summary>
    public class WandTranslation : AzureTableEntityBase
    {
        private string m_ReadType;
        private string m_Translation;

        [Indexed]
        public string ReadType { get => m_ReadType; set => Set(ref m_ReadType, value); }

        public string Translation { get => m_Translation; set => Set(ref m_Translation, value); }

        public WandTranslation() : base() { }
    }
}
