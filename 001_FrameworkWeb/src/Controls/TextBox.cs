/*
 * A formatted text box that adds nothing to BaseControlBox's AllowNull setting.
 */
namespace Cooperator.Framework.Web.Controls
{
    public class TextBox : BaseControlBox
    {
    }
}
