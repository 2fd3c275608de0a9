/*
 * Exercises the custom web controls directly, without a browser: each test builds a control, sets
 * its properties or calls its postback and callback interfaces, and then checks the text, the
 * rendered HTML or the events raised. DateBox and TimeBox are checked converting between Value and
 * Text. DateValidator is run on a Page that also holds the box it names. Button, MsgBox and
 * ComboBox are judged by the markup they render, which Render captures into a string.
 */
using System;
using System.IO;
using System.Web.UI;
using Cooperator.Framework.Web.Controls;
using Xunit;

namespace Controles.Tests
{
    public class ControlRulesTests
    {

        [Fact]
        public void DateBoxValueReadsAndWritesDayMonthYear()
        {
            DateBox box = new DateBox();
            box.Value = new DateTime(2014, 3, 7);
            Assert.Equal("07-03-2014", box.Text);
            box.Text = "25-12-2013";
            Assert.Equal(new DateTime(2013, 12, 25), box.Value);
            box.Text = "";
            Assert.Equal(DateTime.MinValue, box.Value);
            // Text without a year reads back as DateTime.MinValue, just as empty text does, so a
            // partial date is treated as no date rather than failing.
            box.Text = "7-3";
            Assert.Equal(DateTime.MinValue, box.Value);
            // MinValue stands for no date, so without AllowNull the setter throws
            // ArgumentNullException; once AllowNull is set, the same value clears the text.
            Assert.Throws<ArgumentNullException>(() => box.Value = DateTime.MinValue);
            box.AllowNull = true;
            box.Value = DateTime.MinValue;
            Assert.Equal("", box.Text);
        }

        [Fact]
        public void TimeBoxValueInMilitaryAndAmPm()
        {
            TimeBox box = new TimeBox();
            box.Value = new DateTime(1, 1, 1, 14, 5, 9);
            Assert.Equal("14:05", box.Text);
            // With AmPm and seconds the text becomes hh:mm:ss followed by am or pm, ten
            // characters, and the rendered maxlength follows it to 10.
            box.ShowSeconds = true;
            box.TimeFormat = TimeBox.Time.AmPm;
            box.Value = new DateTime(1, 1, 1, 14, 5, 9);
            Assert.Equal("02:05:09pm", box.Text);
            Assert.Contains("maxlength=\"10\"", Render(box));
            Assert.Equal(new DateTime(1, 1, 1, 14, 5, 9), box.Value);
            // 12 with am maps to hour 0, the midnight case of the AmPm conversion.
            box.Text = "12:30am";
            Assert.Equal(new DateTime(1, 1, 1, 0, 30, 0), box.Value);
        }

        private static bool Validate(string text, bool allowNull)
        {
            // The validator finds its target through ControlToValidate, so the box and the
            // validator are added to one Page before Validate runs.
            Page page = new Page();
            DateBox box = new DateBox();
            box.ID = "Fecha";
            box.AllowNull = allowNull;
            box.Text = text;
            DateValidator validator = new DateValidator();
            validator.ControlToValidate = "Fecha";
            page.Controls.Add(box);
            page.Controls.Add(validator);
            validator.Validate();
            return validator.IsValid;
        }

        [Fact]
        public void DateValidatorAcceptsRealDatesOnly()
        {
            // Only real calendar days in two-digit day-month-four-digit-year form pass. A leap day
            // in a leap year is accepted. The 31st of a 30-day month and single-digit parts are
            // refused. Empty text passes only when AllowNull is set.
            Assert.True(Validate("29-02-2012", false));
            Assert.False(Validate("31-04-2013", false));
            Assert.False(Validate("1-1-2013", false));
            Assert.True(Validate("", true));
            Assert.False(Validate("", false));
        }

        private static string Render(Control control)
        {
            // Renders into an in-memory writer so the tests can search the markup as a string.
            StringWriter text = new StringWriter();
            control.RenderControl(new HtmlTextWriter(text));
            return text.ToString();
        }

        [Fact]
        public void ButtonConfirmationKeepsAnApostropheInsideItsMessage()
        {
            Button button = new Button();
            button.ID = "Guardar";
            button.ShowConfirmDialog = true;
            button.Message = "¿Guardar el caso de O'Brien?";
            Assert.Contains("NDSConfirmButton(&#39;¿Guardar el caso de O\\u0027Brien?&#39;, ", Render(button));
        }

        [Fact]
        public void MsgBoxRendersAlertAndConfirmAndRaisesTheChosenButton()
        {
            Page page = new Page();
            MsgBox box = new MsgBox();
            box.ID = "MsgBox1";
            page.Controls.Add(box);
            // With nothing queued, the box renders no markup at all.
            Assert.Equal("", Render(box));

            box.ShowAlert("Guardado \"ok\"", "clave", AlertOption.Ok, AlertType.Info);
            string alert = Render(box);
            // The alert runs from a load handler after a timeout, with its text escaped for
            // JavaScript. The chosen button posts back to the box's ID with an argument of the
            // button name, a colon and the key. AlertOption.None shows the alert with no postback.
            Assert.StartsWith("<script type=\"text/javascript\">window.addEventListener('load', function () { window.setTimeout(", alert);
            Assert.Contains("alert(\"Guardado \\\"ok\\\"\");__doPostBack('MsgBox1', \"Ok:clave\");", alert);
            box.ShowAlert("Listo", "clave", AlertOption.None, AlertType.None);
            Assert.DoesNotContain("__doPostBack", Render(box));

            box.ShowConfirm("¿Seguro?", "conf", ConfirmOption.YesNo, DefaultButton.YesButton);
            string confirm = Render(box);
            // Yes and No each post back their own argument. PostBackOnYes_NoActionOnNo leaves the
            // else branch empty.
            Assert.Contains("if (confirm(\"¿Seguro?\")) {__doPostBack('MsgBox1', \"Yes:conf\");} else {__doPostBack('MsgBox1', \"No:conf\");}", confirm);
            box.ShowConfirm("¿Seguro?", "conf", ConfirmOption.PostBackOnYes_NoActionOnNo);
            Assert.Contains("else {}", Render(box));

            string raised = "";
            box.OkChosen += (s, e) => raised += "ok:" + e.Key + ";";
            box.YesChosen += (s, e) => raised += "yes:" + e.Key + ";";
            box.NoChosen += (s, e) => raised += "no:" + e.Key + ";";
            // Calling through the interface, the part before the colon picks which event fires and
            // the part after it arrives as e.Key.
            IPostBackEventHandler handler = box;
            handler.RaisePostBackEvent("Yes:conf");
            handler.RaisePostBackEvent("No:conf");
            handler.RaisePostBackEvent("Ok:clave");
            Assert.Equal("yes:conf;no:conf;ok:clave;", raised);
        }

        [Fact]
        public void ComboBoxCallbackEncodesItemsAndKeepsTheSkinStyle()
        {
            ComboBox combo = new ComboBox();
            combo.ID = "Depto";
            combo.Width = System.Web.UI.WebControls.Unit.Pixel(120);
            combo.CallBackQuery += (s, e) => e.ComboBoxItemList.AddItem("1&2", "Norte & Sur");
            // The callback argument is query-string style, with ItemToSearch and TextToSearch. The
            // result is the rendered select: item values and texts are HTML-encoded, and the
            // control's Width stays in the style attribute.
            ICallbackEventHandler handler = combo;
            handler.RaiseCallbackEvent("ItemToSearch=Nombre&TextToSearch=No&");
            string result = handler.GetCallbackResult();
            Assert.Contains(" style=\"display:inline-block;width:120px;\" tabindex=\"0\"><option value=\"1&amp;2\"  selected=\"selected\">Norte &amp; Sur</option>", result);
        }
    }
}
