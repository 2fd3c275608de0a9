/*
 * Option sets for alert and confirm dialogs, many with alias members. In AlertType, Info and
 * Success equal Information, Warning equals Exclamation, Error equals Stop, and None is one past
 * Stop. Most AlertOption aliases, YesNo and OkCancel included, equal PostBackOnOk, so they cannot
 * be told apart at runtime.
 */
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
		Stop,
		Info = Information, Warning = Exclamation, Error = Stop, Success = Information, None = Stop + 1
	}

	public enum AlertOption
	{
		PostBackOnOk,
		CallBackOnOk,
		NoAction,
		Ok = PostBackOnOk, OK = PostBackOnOk, Accept = PostBackOnOk, OkCancel = PostBackOnOk, OKCancel = PostBackOnOk,
		YesNo = PostBackOnOk, Info = PostBackOnOk, Error = PostBackOnOk, None = NoAction
	}

	public enum ConfirmOption
	{
		/// <summary>
		/// Each name gives the action for Yes, then for No; YesNo aliases this first member.
		/// </summary>
		PostBackOnYes_PostBackOnNo,
		PostBackOnYes_CallBackOnNo,
		PostBackOnYes_NoActionOnNo,

		CallBackOnYes_CallBackOnNo,
		CallBackOnYes_PostBackOnNo,
		CallBackOnYes_NoActionOnNo,

		NoActionOnYes_PostBackOnNo,
		NoActionOnYes_CallBackOnNo,
        NoAction,
		YesNo = PostBackOnYes_PostBackOnNo
	}

	public enum DefaultButton
	{
		Yes, No, YesButton = Yes
	}

	public enum DisplayStyle
	{
		Custom, Standard
	}
}
