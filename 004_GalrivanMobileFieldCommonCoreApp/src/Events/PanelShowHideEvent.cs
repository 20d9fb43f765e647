/*
 * Carries one PanelType set by the constructor; its getter-only property cannot change after
 * construction.
 */
using Galrivan.Mobile.Field.Common.CoreApplication.Controls;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Events
{
    public class PanelShowHideEvent
    {
        public PanelShowHideEvent(PanelType panel)
        {
            Panel = panel;
        }

        public PanelType Panel { get; }
    }
}
