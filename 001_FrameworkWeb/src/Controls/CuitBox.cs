namespace Cooperator.Framework.Web.Controls
{
    public class CuitBox : BaseControlBox
    {
    }
}
