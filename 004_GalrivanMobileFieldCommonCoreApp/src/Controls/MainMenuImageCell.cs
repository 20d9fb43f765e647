/*
 * An ImageCell subclass that adds no behaviour; it works like a plain ImageCell.
 */
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Controls
{
    public class MainMenuImageCell : ImageCell
    {
        public MainMenuImageCell()
        {
        }
    }
}
