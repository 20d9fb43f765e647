using Galrivan.Mobile.Common.Enumerations;
using System.ComponentModel.DataAnnotations;

namespace Galrivan.Mobile.Common.Data
{
    /// <summary>
    /// Computed or stored property from Azure for the data collector role classes defined
    /// </summary>
    public class DataCollectorRole : AzureTableEntityBase
    {
        /// <summary>
        /// The m_ role property name
        /// </summary>
        private string m_RolePropertyName;

        /// <summary>
        /// The m_ role property value
        /// </summary>
        private RoleAuthorizationType m_RolePropertyValue;

        /// <summary>
        /// The m_ role name
        /// </summary>
        private string m_RoleName;

        /// <summary>
        /// Gets or sets the name of the role property.
        /// </summary>
        /// <value>
        /// The name of the role property.
        /// </value>
        public string RolePropertyName
        {
            get
            {
                return m_RolePropertyName;
            }
            set
            {
                // Set stores the value and names the changed property for change notification.
                this.Set<string>(ref m_RolePropertyName, value, "RolePropertyName");
            }
        }

        /// <summary>
        /// Gets or sets the role property value.
        /// </summary>
        /// <value>
        /// The role property value.
        /// </value>
        public RoleAuthorizationType RolePropertyValue
        {
            get
            {
                return m_RolePropertyValue;
            }
            set
            {
                // The value is a RoleAuthorizationType, so permissions for a role are held per
                // property name.
                this.Set<RoleAuthorizationType>(ref m_RolePropertyValue, value, "RolePropertyValue");
            }
        }

        /// <summary>
        /// Gets or sets the name of the role.
        /// </summary>
        /// <value>
        /// The name of the role.
        /// </value>
        public string RoleName
        {
            get
            {
                return m_RoleName;
            }
            set
            {
                // Together with RolePropertyName this identifies which permission of which role
                // the row sets.
                this.Set<string>(ref m_RoleName, value, "RoleName");
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataCollectorRole"/> class.
        /// </summary>
        public DataCollectorRole()
            : base()
        {
        }
    }
}
