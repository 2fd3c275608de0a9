/*
 * Checks that the text of a DateBox is a real calendar date in a fixed 10-character day/month/year
 * layout. EvaluateIsValid reads AllowNull from the target control and accepts empty input when it
 * is set. It then hands the year, month and day slices to DateValidate. Render names
 * NDSDateValidator as the client-side evaluation function.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Drawing;
using System.Drawing.Design;
using Cooperator.Framework.Web.Exceptions;

namespace Cooperator.Framework.Web.Controls {
  [DefaultProperty("ErrorMessage"),
  ToolboxBitmap("DateValidator.bmp"),
  ToolboxData("<{0}:DateValidator runat=server></{0}:DateValidator>")]
  public class DateValidator : BaseValidator {
    const string ExceptionMessageConst = "El control [{0}] debe usarse para validar un control del tipo DateBox.";
    public DateValidator() : base() {
      this.ErrorMessage = "Fecha no válida";
    }

    protected override bool EvaluateIsValid() {

      bool AllowNull = false;
      try {
        // If the target is not a DateBox, the cast fails and is rethrown as
        // NotValidControlToValidateException naming this validator's ID.
        AllowNull = ((DateBox)this.Parent.FindControl(this.ControlToValidate)).AllowNull;
      } catch (InvalidCastException) {
        throw new NotValidControlToValidateException(string.Format(ExceptionMessageConst, ID));
      }

      string ControlInputValue = GetControlValidationValue(this.ControlToValidate);
      if (AllowNull && string.IsNullOrEmpty(ControlInputValue))
        return true;

      if (ControlInputValue.Length != 10)
        return false;
      // Slices by position: for "15/08/2023" the year is the last four characters, the month is
      // characters 3-4 and the day is characters 0-1, so any one-character separator passes.
      return DateValidate(ControlInputValue.Substring(ControlInputValue.Length - 4),
            ControlInputValue.Substring(3, 2),
            ControlInputValue.Substring(0, 2));
    }

    private static bool DateValidate (string YYYY, string MM, string DD) {
      try {
        // "2023-02-31" makes Parse throw FormatException, which returns false. The day and month
        // comparison also rejects any parse that lands on a different date.
        DateTime date = DateTime.Parse(YYYY + "-" + MM + "-" + DD);
        if ((date.Day != Convert.ToInt32(DD)) | (date.Month != Convert.ToInt32(MM)))
          return false;
        else
          return true;
      } catch (FormatException) {
        return false;
      }
    }

    protected override void Render(HtmlTextWriter writer) {
      Attributes.Add("evaluationfunction", "NDSDateValidator");
      base.Render(writer);
    }
  }
}
