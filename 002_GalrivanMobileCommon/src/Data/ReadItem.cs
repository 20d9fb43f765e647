/*
 * Describes one read item as a table entity. Each public property reads a private backing field
 * and writes to it through the base class's Set helper, passing the property's own name as a
 * string. The fields mix text values (list id, description, prompt, read type), integer settings,
 * booleans and a separate group of P4 values. Nothing here validates the values or links them to
 * each other.
 */
using Galrivan.Mobile.Common.Enumerations;


namespace Galrivan.Mobile.Common.Data
{
    public class ReadItem : AzureTableEntityBase
    {
        /// <summary>
        /// Sets nothing, so a new item holds only defaults until its properties are assigned: ints
        /// 0, booleans false, strings null and the byte 0.
        /// </summary>
        public ReadItem() { }

        /// <summary>
        /// Has the same name and type as ReadItemList.ReadItemListID, but nothing in this class
        /// checks that a matching list exists.
        /// </summary>
        public string ReadItemListID
        {
            get
            {
                return m_ReadItemListID;   
            }
            set
            {
                // Every setter here passes Set a string equal to its property name, so change that
                // string too if a property is renamed.
                Set(ref m_ReadItemListID, value, "ReadItemListID");
            }
        }

        public string Description
        {
            get
            {
                return m_Description;
                
            }
            set
            {
                Set(ref m_Description, value, "Description");
                
            }
        }

        public string TextPrompt
        {
            get
            {
                return m_TextPrompt;

            }
            set
            {
                Set(ref m_TextPrompt, value, "TextPrompt");

            }
        }


        public int ReadMethod
        {
            get
            {
                return m_ReadMethod;
            }
            set
            {
                Set(ref m_ReadMethod, value, "ReadMethod");
            }
        }
        

        /// <summary>
        /// Any int is accepted here and in Decimals, including negative values, and no relation
        /// between the two is enforced.
        /// </summary>
        public int Dials
        {
            get
            {
                return m_Dials;
            }
            set
            {
                Set(ref m_Dials, value, "Dials");
            }
        }

        public int Decimals
        {
            get
            {
                return m_Decimals;
            }
            set
            {
                Set(ref m_Decimals, value, "Decimals");
            }
        }

        public string ReadType
        {
            get
            {
                return m_ReadType;
            }
            set
            {
                Set(ref m_ReadType, value, "ReadType");
            }
        }

        public bool CollectManuallyIfProbeFails
        {
            get
            {
                return m_CollectManuallyIfProbeFails;
            }
            set
            {
                Set(ref m_CollectManuallyIfProbeFails, value, "CollectManuallyIfProbeFails");
            }
        }

        public int HHFFieldPosition
        {
            get
            {
                return m_HHFFieldPosition;
            }
            set
            {
                Set(ref m_HHFFieldPosition, value, "HHFFieldPosition");
            }
        }

        public int ChannelNumber
        {
            get
            {
                return m_ChannelNumber;
            }
            set
            {
                Set(ref m_ChannelNumber, value, "ChannelNumber");
            }
        }

        /// <summary>
        /// Stored as a plain int with no range check, unlike ReadTypeCode.ReadDirectionInd, which
        /// is typed as ReadDirection.
        /// </summary>
        public int ReadDirection
        {
            get
            {
                return m_ReadDirection;
            }
            set
            {
                Set(ref m_ReadDirection, value, "ReadDirection");
            }
        }

        /// <summary>
        /// Nothing in this class stops several items of one list from all being marked as the main
        /// reading.
        /// </summary>
        public bool IsMainReading
        {
            get
            {
                return m_IsMainReading;
            }
            set
            {
                Set(ref m_IsMainReading, value, "IsMainReading");
            }
        }

        public int TIMTagNumber
        {
            get
            {
                return m_TIMTagNumber;
            }
            set
            {
                Set(ref m_TIMTagNumber, value, "TIMTagNumber");
            }
        }

       
        /// <summary>
        /// Any int is accepted, and duplicate numbers within one list are not detected here.
        /// </summary>
        public int SequenceNumber
        {
            get
            {
                return m_SequenceNumber;
            }
            set
            {
                Set(ref m_SequenceNumber, value, "SequenceNumber");
            }
        }

        public int DateTimeIndicator
        {
            get
            {
                return m_DateTimeIndicator;
            }
            set
            {
                Set(ref m_DateTimeIndicator, value, "DateTimeIndicator");
            }
        }

        public bool RequiredReadItem
        {
            get
            {
                return m_RequiredReadItem;
            }
            set
            {
                Set(ref m_RequiredReadItem, value, "RequiredReadItem");
            }
        }

        //**** P4

        public int P4DateTimeIndicator
        {
            // The P4 group has its own date-time indicator, kept in a separate field from
            // DateTimeIndicator, so setting one leaves the other unchanged.
            get
            {
                return m_P4DateTimeIndicator;
            }
            set
            {
                Set(ref m_P4DateTimeIndicator, value, "P4DateTimeIndicator");
            }
        }

        public bool P4ManualReadItem
        {
            get
            {
                return m_P4ManualReadItem;
            }
            set
            {
                Set(ref m_P4ManualReadItem, value, "P4ManualReadItem");
            }
        }

        /// <summary>
        /// Being a byte, this holds only 0 to 255. An int must be cast to fit, and in an unchecked
        /// context the cast wraps, so (byte)300 gives 44.
        /// </summary>
        public byte P4ReadItemLength
        {
            get
            {
                return m_P4ReadItemLength;
            }
            set
            {
                Set(ref m_P4ReadItemLength, value, "P4ReadItemLength");
            }
        }

        public string P4ReadItemName
        {
            get
            {
                return m_P4ReadItemName;
            }
            set
            {
                Set(ref m_P4ReadItemName, value, "P4ReadItemName");
            }
        }

        #region Private Fields
        /// <summary>
        /// These backing fields are read directly by the getters above and written only through Set
        /// in the setters.
        /// </summary>
        string m_ReadItemListID;
        string m_Description;
        string m_TextPrompt;
        int m_ReadMethod;
        int m_Dials;
        int m_Decimals;
        string m_ReadType;
        bool m_CollectManuallyIfProbeFails;
        int m_HHFFieldPosition;
        int m_ChannelNumber;
        int m_ReadDirection;
        bool m_IsMainReading;
        int m_TIMTagNumber;
        int m_SequenceNumber;
        int m_DateTimeIndicator;
        bool m_RequiredReadItem;
        int m_P4DateTimeIndicator;
        bool m_P4ManualReadItem;
        byte m_P4ReadItemLength;
        string m_P4ReadItemName;



        #endregion Private Fields

    }
}
