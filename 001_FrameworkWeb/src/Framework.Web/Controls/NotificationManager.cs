using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Cooperator.Framework.Web.Controls;

namespace Cooperator.Framework.Web.Controls
{
	public enum AlertType
	{
		Information,
		Exclamation,
		Stop
	}

	public enum AlertOption
	{
		PostBackOnOk,
		CallBackOnOk,
		NoAction
	}

	public enum ConfirmOption
	{
		PostBackOnYes_PostBackOnNo,
		PostBackOnYes_CallBackOnNo,
		PostBackOnYes_NoActionOnNo,

		CallBackOnYes_CallBackOnNo,
		CallBackOnYes_PostBackOnNo,
		CallBackOnYes_NoActionOnNo,

		NoActionOnYes_PostBackOnNo,
		NoActionOnYes_CallBackOnNo,
        NoAction
	}

	public enum DefaultButton
	{
		Yes, No
	}

	public enum DisplayStyle
	{
		Custom, Standard
	}
}
