#region Using Directives

using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.Design;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.Design.WebControls;

using Cooperator.Framework.Web.Exceptions;

using ItemType = System.Web.UI.WebControls.ListItem;

#endregion

namespace Cooperator.Framework.Web.Controls
{
    /// <summary>
    /// Implements a ComboBox control.
    /// </summary>
    [ParseChildren(true)]
    [ToolboxBitmap("ComboBox.bmp")]
    [Designer(typeof(ComboBoxDesigner))]
    [DefaultProperty("SelectedText")]
    [DefaultEvent("CallBackQuery")]
    public sealed class ComboBox : WebControl, IPostBackEventHandler, ICallbackEventHandler
    {
        #region Events

        /// <summary>
        /// Occurs when an item is changed.
        /// </summary>
        public event EventHandler<ItemChangedEventArgs> ItemChanged;

        /// <summary>
        /// Occurs when the control requests for more information.
        /// </summary>
        public event EventHandler<CallBackQueryEventArgs> CallBackQuery;

        #endregion

        #region Constants

        internal const string ImageShowAltText = "Consultar";
        internal const string ImageOkAltText = "Aceptar";
        internal const string ImageCancelAltText = "Cancelar";

        /// <summary>
        /// Template for the ComboBox control that shows only the selected item.
        /// </summary>
        internal const string PrincipalComboTemplate = "<div id=\"{Id}Principal\">{Enter}" +
                                                       "<?xml version=\"1.0\" encoding=\"utf-8\" ?>{Enter}" +
                                                       "<select id=\"{Id}Choice\" {ClassPrincipalCombo} {PrincipalComboStyle} tabindex=\"{TabIndex}\">{Enter}" +
                                                       "<option value=\"-1\">{InitialText}</option>{Enter}" +
                                                       "</select>{Enter}" +
                                                       "</div>";

        /// <summary>
        /// Template for the ComboBox control that shows only the selected item and is create from the server to maintain
        /// the selected text after a postback.
        /// </summary>
        internal const string PrincipalComboTemplateForPostBack = "<div id=\"{Id}Principal\">{SelectItem}{Enter}" +
                                                                  "</div>";

        /// <summary>
        /// Template for the ComboBox control that shows the options to do a search.
        /// </summary>
        internal const string SearchComboTemplate = "<?xml version=\"1.0\" encoding=\"utf-8\" ?>{Enter}" +
                                                    "<select id=\"{Id}SearchItems\" {SearchComboStyle} onchange=\"ComboCtrlUpdater('{Id}', false)\" {ClassSearchItems} tabindex=\"{TabIndex}\">{Enter}" +
                                                    "{SearchOptions}" +
                                                    "{Enter}</select>{Enter}";

        /// <summary>
        /// Template for the ComboBox control that shows the text to search.
        /// </summary>
        internal const string TextToSearchInputBoxTemplate = "<input name=\"{Id}TextToSearch\" {TextToSearchTextBoxClass} {TextToSearchTextBoxStyle} type=\"text\" tabindex=\"{TabIndex}\" {TxtSearchOnFocus} {TxtSearchAutoComplete} onkeypress=\"ComboCtrlKeyCatcher('{Id}')\" value=\"{TextToSearch}\"/>{Enter}";

        /// <summary>
        /// Template for the ComboBox control that shows the image which when clicked shows a search TextBox where the user can type the text to search.
        /// </summary>
        internal const string ImageShowTemplate = "<img {ClassImageShow} alt=\"{ImageShowAltText}\" src=\"{ImageShowUrl}\" style=\"cursor: hand;\"/>{Enter}";

        /// <summary>
        /// Template for the ComboBox control that shows the image which do a search.
        /// </summary>
        internal const string ImageOkTemplate = "<img {ClassImageOk} alt=\"{ImageOkAltText}\" src=\"{ImageOkUrl}\" style=\"cursor: hand;\"/>{Enter}";

        /// <summary>
        /// Template for the ComboBox control that shows the image which cancels a search.
        /// </summary>
        internal const string ImageCancelTemplate = "<img {ClassImageCancel} alt=\"{ImageCancelAltText}\" src=\"{ImageCancelUrl}\" style=\"cursor: hand;\"/>{Enter}";

        /// <summary>
        /// Template for the ComboBox control that keeps information about the search.
        /// </summary>
        internal const string HiddenBoxTemplate = "<input name=\"{Id}HiddenBox\" type=\"hidden\" value=\"{HiddenBoxInitvalue}\"/>{Enter}";

        /// <summary>
        /// Template for the ComboBox control that indicates if the control has to raise the CallBackQuery event.
        /// </summary>
        internal const string MustRaiseQueryHiddenBoxTemplate = "<input name=\"{Id}MustRaiseQuery\" type=\"hidden\" value=\"{HiddenBoxMustRaiseQuery}\"/>{Enter}";

        /// <summary>
        /// Separator for the information stored in the HdnBox.
        /// </summary>
        internal const string HiddenBoxSeparator = "[{_|!+]";
        /// <summary>
        /// The array form of Split is needed to split on the multi-character separator.
        /// </summary>
        private static string[] HiddenBoxSeparatorArray = new string[] { HiddenBoxSeparator };

        /// <summary>
        /// Template for the ComboBox control.
        /// </summary>
        internal const string ControlTemplate = "<div id=\"{Id}\" style=\"display:inline;\"> {Enter}" +

                                                    "<div id=\"{Id}SubDiv1\" style=\"display:inline\">" +
                                                    "<table cellspacing=\"0\" cellpadding=\"0\" border=\"0\">" +
                                                        "<tr>" +
                                                        "<td>" +
                                                            "{PrincipalCombo}" +
                                                        "</td>" +
                                                        "<td onclick=\"ComboCtrlButton1('{Id}');\">" +
                                                            "{ImageShow}" +
                                                        "</td>" +
                                                        "</tr>" +
                                                    "</table>" +
                                                    "</div>{Enter}" +

                                                    "<div id=\"{Id}SubDiv2\" style=\"display:none\">" +
                                                    "<table cellspacing=\"0\" cellpadding=\"0\" border=\"0\">" +
                                                        "<tr>" +
                                                        "<td>" +
                                                            "{SearchCombo}" +
                                                        "</td>" +
                                                        "<td>" +
                                                            "{InputBox}" +
                                                        "</td>" +
                                                        "<td onclick=\"ComboCtrlButton2('{Id}');\">" +
                                                            "{ImageOk}" +
                                                        "</td>" +
                                                        "<td onclick=\"ComboCtrlButton3('{Id}');\" >" +
                                                            "{ImageCancel}" +
                                                        "</td>" +
                                                        "</tr>" +
                                                    "</table>" +
                                                        "{HiddenBoxTemplate}" +
                                                        "{HiddenBoxMustRaiseQueryTemplate}" +
                                                    "</div>{Enter}" +

                                                "</div>";
        #endregion

        #region Private Fields
        private bool _SelectOnFocus = true;
        private bool _AutoComplete = true;
        private int _MaxRecords = 500;

        // Represents the default text
        private string _selectedText = "No hay datos para mostrar";

        private string _lastValue = "";

        /// <summary>
        /// Starts as the placeholder template. Callbacks and replayed searches replace it with a
        /// results or error select.
        /// </summary>
        private string _ComboContent = PrincipalComboTemplate;

        #endregion

        #region Fields

        /// <summary>
        /// Name of the client function executed when an item is chosen.
        /// </summary>
        private string _itemChangedClientFunction;

        /// <summary>
        /// The text used to do the search.
        /// </summary>
        private string _textToSearch;

        /// <summary>
        /// The value of the combobox used to do a search.
        /// </summary>
        private string _itemToSearch;

        /// <summary>
        /// Indicates to the control if it has to raise the
        /// CallBackQuery Event which result from a user search.
        /// </summary>
        private bool _mustRaiseQuery;

        /// <summary>
        /// Index of the option selected in the combo
        /// that offers different search options.
        /// </summary>
        private int _comboSearchSelectedIndex;

        private bool _AutoPostBack;
        private string _selectedValue;
        private ListItemCollection _SearchItems;
        private string _CssClassImageShow;
        private string _CssClassImageOk;
        private string _CssClassImageCancel;
        private string _CssClassSearchCombo;
        private string _CssClassTextBox;
        private Unit _TextBoxWidth;
        private Unit _SearchComboWidth;
        private int _selectedIndex;
        private string _ControlRenderedString;

        #endregion

        #region Properties

        /// <summary>
        /// Nombre de la funcion de secuencias de comando del cliente que se ejecutará cuando se elija un ítem.
        /// </summary>
        [DefaultValue("")]
        [Description("Nombre de la funcion secuencias de comando del cliente que se ejecutará cuando se elija un ítem.")]
        public string ClientItemChangedfunction
        {
            get { return _itemChangedClientFunction; }
            set { _itemChangedClientFunction = value; }
        }

        /// <summary>
        /// Ancho del TextBox que se muestra cuando se busca un item
        /// </summary>
        [Browsable(true)]
        [Description("Ancho del TextBox que se muestra cuando se busca un item")]
        public Unit TextBoxWidth
        {
            get { return _TextBoxWidth; }
            set { _TextBoxWidth = value; }
        }

        /// <summary>
        /// Ancho del DropDownList que se muestra cuando se busca un item
        /// </summary>
        [Browsable(true)]
        [Description("Ancho del DropDownList que se muestra cuando se busca un item")]
        public Unit SearchComboWidth
        {
            get { return _SearchComboWidth; }
            set { _SearchComboWidth = value; }
        }


        /// <summary>
        /// Valor del item seleccionado en el combo que muestra todos
        /// los item disponibles.
        /// </summary>
        [Bindable(true)]
        [Description("Valor del item seleccionado.")]
        public string SelectedValue
        {
            get { return _selectedValue; }
            set
            {
                // Clearing _mustRaiseQuery lets a value set in code win over a search the client
                // left pending.
                _selectedValue = value;
                _mustRaiseQuery = false;
            }
        }

        /// <summary>
        /// Indice del item seleccionado en el combo que muestra todos los item disponibles.
        /// </summary>
        public int SelectedIndex
        {
            get { return _selectedIndex; }
        }

        /// <summary>
        /// Texto del item seleccionado visualizado en la primera fila del control.
        /// </summary>
        [Bindable(true)]
        [DefaultValue("No hay datos para mostrar")]
        [Description("Texto del control.")]
        public string SelectedText
        {
            get { return _selectedText; }
            set
            {
                _selectedText = value;
                _mustRaiseQuery = false;
            }
        }

        /// <summary>
        /// Indica si el control mostrará sugerencias del texto que el usuario está escribiendo
        /// en el campo de texto que se muestra cuando se ejecuta una búsqueda.
        /// </summary>
        [Description("Completar automaticamente el texto a buscar.")]
        [DefaultValue(true)]
        public bool AutoComplete
        {
            get { return _AutoComplete; }
            set { _AutoComplete = value; }
        }

        /// <summary>
        /// Indica si el control seleccionará automáticamente el texto
        /// del campo de texto de búsqueda cuando el usuario de click sobre este.
        /// </summary>
        [Description("Selección automática del texto a buscar cuando este toma el foco.")]
        [DefaultValue(true)]
        public bool SelectOnFocus
        {
            get { return _SelectOnFocus; }
            set { _SelectOnFocus = value; }
        }

        /// <summary>
        /// Indica si el control devolverá automáticamente datos al servidor una vez que el usuario selecciona o escribe
        /// un valor que es diferente al último valor del control.
        /// </summary>
        [DefaultValue(false)]
        [Description("Devolución automática de datos al servidor después de cambiar la selección.")]
        public bool AutoPostBack
        {
            get { return _AutoPostBack; }
            set { _AutoPostBack = value; }
        }

        /// <summary>
        /// Cantidad máxima de registros que mostrará el control al realizar una búsqueda.
        /// </summary>
        [DefaultValue(500)]
        [Description("Numero máximo de registros que mostrará en el control. Si la consulta sobrepasa este número, se devuelve un mensaje en el control.")]
        public int MaxRecords
        {
            get { return _MaxRecords; }
            set { _MaxRecords = value; }
        }

        /// <summary>
        /// Nombre de la clase CSS aplicada a la imagen que  muestra el campo de texto para ingresar
        /// el texto a buscar.
        /// </summary>
        [Description("Nombre de la clase CSS aplicada a la imagen que muestra el texto a buscar.")]
        public string CssClassImageShow
        {
            get { return _CssClassImageShow; }
            set { _CssClassImageShow = value; }
        }

        /// <summary>
        /// Nombre de la clase CSS aplicada a la imagen que ejecuta la búsqueda.
        /// </summary>
        [Description("Nombre de la clase CSS aplicada a la imagen que acepta la búsqueda.")]
        public string CssClassImageOk
        {
            get { return _CssClassImageOk; }
            set { _CssClassImageOk = value; }
        }

        /// <summary>
        /// Nombre de la clase CSS aplicada a la imagen que cancela una búsqueda.
        /// </summary>
        [Description("Nombre de la clase CSS aplicada a la imagen que cancela la búsqueda.")]
        public string CssClassImageCancel
        {
            get { return _CssClassImageCancel; }
            set { _CssClassImageCancel = value; }
        }

        /// <summary>
        /// Nombre de la clase CSS aplicada la combo que muestra las diferentes
        /// opciones de búsqueda.
        /// </summary>
        [Description("Nombre de la clase CSS aplicado al combo que muestra las diferentes opciones de búsqueda.")]
        public string CssClassSearchCombo
        {
            get { return _CssClassSearchCombo; }
            set { _CssClassSearchCombo = value; }
        }

        /// <summary>
        /// Nombre de la clase CSS aplicada al campo de texto que se muestra cuando se realiza
        /// una búsqueda.
        /// </summary>
        [Description("Nombre de la clase CSS aplicado al cuadro de texto de búsqueda.")]
        public string CssClassTextBox
        {
            get { return _CssClassTextBox; }
            set { _CssClassTextBox = value; }
        }

        /// <summary>
        /// Indica las diferentes formas en la que el control puede aplicar
        /// una búsqueda sobre los datos.
        /// </summary>
        [Description("Colección de elementos que definen las opciones de búsqueda.")]
        [NotifyParentProperty(true)]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ListItemCollection SearchItems
        {
            get
            {
                if (_SearchItems == null)
                {
                    _SearchItems = new ListItemCollection();
                }

                return _SearchItems;
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Initialize the control (Save its state).
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // Required for SaveControlState and LoadControlState to be called. lastValue lives
            // there, independent of view state.
            this.Page.RegisterRequiresControlState(this);

            //  If the control is not into the designer
            if (!DesignMode)
            {
                //  Save the state of the control
                if (!Page.IsCallback)
                {
                    string HiddenBox = Page.Server.HtmlDecode(Page.Request.Params[String.Format("{0}HiddenBox", ClientID)]);
                    if (HiddenBox != null)
                    {
                        // The hidden box holds five fields in the order Render writes them:
                        // selected value, item to search, selected index, search combo index,
                        // selected text. Both sides must change together. For example, value 7,
                        // item 2, index 0, option 1 and text Foo are joined by HiddenBoxSeparator.
                        string[] HiddenBoxData = HiddenBox.Split(HiddenBoxSeparatorArray, StringSplitOptions.None);
                        this._selectedValue = HiddenBoxData[0];
                        this._itemToSearch = HiddenBoxData[1];
                        this._selectedIndex = Convert.ToInt32(HiddenBoxData[2]);
                        this._comboSearchSelectedIndex = Convert.ToInt32(HiddenBoxData[3]);
                        this._selectedText = HiddenBoxData[4];

                        if (this._selectedValue == null)
                            this._selectedValue = "-1";

                        // Read only when the hidden box is present, since both hidden inputs are
                        // rendered together.
                        this._mustRaiseQuery = Convert.ToBoolean(Page.Server.HtmlDecode(Page.Request.Params[String.Format("{0}MustRaiseQuery", ClientID)]));
                    }
                    else
                    {
                        // On the first request no hidden box is posted. "-1" matches the value of
                        // the placeholder option in PrincipalComboTemplate.
                        this._selectedValue = "-1";
                    }

                    // With view state disabled, the typed search text is not restored and no
                    // pending search is replayed in Render.
                    if (base.EnableViewState)
                        this._textToSearch = Page.Server.HtmlDecode(Page.Request.Params[String.Format("{0}TextToSearch", ClientID)]);
                    else
                        this._mustRaiseQuery = false;
                }
            }
        }

        /// <summary>
        /// Ejecuta el evento <see cref="ItemChanged"/> si el item del control ha cambiado y de esta
        /// forma el programador puede ejecutar una secuencia de instrucciones cuando el control detecte
        /// el cambio de item.
        /// </summary>
        /// <param name="e">El objeto <see cref="EventArgs"/> que contiene los argumentos del evento.</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // With AutoPostBack the event comes from RaisePostBackEvent instead, so it is not
            // raised here as well. Callbacks never raise it.
            if (!_AutoPostBack && !Page.IsCallback)
            {
                // Don't raise the event on 
                // callback requests
                if (Page.IsPostBack)
                {
                    // lastValue comes from the control state of the previous response, so
                    // ItemChanged fires once per actual change of value.
                    if (_selectedValue != lastValue)
                    {
                        if (ItemChanged != null)
                        {
                            ItemChanged(this, new ItemChangedEventArgs(_selectedValue, _selectedText));
                        }

                        lastValue = _selectedValue;
                    }
                }
                else
                {
                    // The first load only sets the baseline, so the initial value is not reported
                    // as a change.
                    lastValue = _selectedValue;
                }
            }
        }

        /// <summary>
        /// Ejecuta el evento <see cref="ItemChanged"/>.
        /// </summary>
        /// <param name="eventArgument">Un objeto <see cref="string"/> que especifica un parámetro de evento opcional.</param>
        void IPostBackEventHandler.RaisePostBackEvent(string eventArgument)
        {
            if (ItemChanged != null)
            {
                ItemChanged(this, new ItemChangedEventArgs(_selectedValue, _selectedText));
            }
        }

        #endregion

        #region State Management

        /// <summary>
        /// Save the control state.
        /// </summary>
        /// <returns>An <see cref="Object"/> with the control state.</returns>
        protected override object SaveControlState()
        {
            // State is saved in one of three shapes: Pair(base, lastValue), lastValue alone, or
            // base alone. An empty lastValue is not saved, so after loading it keeps its ""
            // default.
            object baseState = base.SaveControlState();
            if (!String.IsNullOrEmpty(lastValue))
            {
                if (baseState != null)
                {
                    return new Pair(baseState, lastValue);
                }
                else
                {
                    return lastValue;
                }
            }
            else
            {
                return baseState;
            }
        }

        /// <summary>
        /// Load the control state.
        /// </summary>
        /// <param name="state">An <see cref="Object"/> that represents the control state to be restored.</param>
        protected override void LoadControlState(object state)
        {
            if (state != null)
            {
                Pair savedState = state as Pair;
                if (savedState != null)
                {
                    base.LoadControlState(savedState.First);
                    lastValue = (String)savedState.Second;
                }
                else
                {
                    // A bare string is taken as lastValue, matching the shape saved when base
                    // state is null.
                    if (state is string)
                    {
                        lastValue = state as string;
                    }
                    else
                    {
                        base.LoadControlState(state);
                    }
                }
            }
        }

        private string lastValue
        {
            get
            {
                return _lastValue;
            }
            set
            {
                _lastValue = value;
            }
        }

        #endregion

        #region Callback Management

        private string ComboContent
        {
            get
            {
                return _ComboContent;
            }
            set
            {
                _ComboContent = value;
            }
        }

        /// <summary>
        /// Is used by the ASP.net infrastructure when the callback is made and
        /// the control page is rendered.
        /// </summary>
        /// <returns>A string that will be send back to the client.</returns>
        string ICallbackEventHandler.GetCallbackResult()
        {
            return ComboContent;
        }

        /// <summary>
        /// Get called by the ASP.net infrastructure when a call back is made.
        /// </summary>
        /// <param name="eventArgument">The string given by the client.</param>
        void ICallbackEventHandler.RaiseCallbackEvent(string eventArgument)
        {
            // Look for suspicious characters in the callback string.
            StringBuilder EventArgumentBuilder = new StringBuilder(eventArgument);
            int Amppersand = 0;
            int Quote = 0;
            int DoubleQuote = 0;
            for (int i = 0; i < EventArgumentBuilder.Length; i++)
            {
                if (EventArgumentBuilder[i] == '&')
                    Amppersand++;

                if (EventArgumentBuilder[i] == '\'')
                    Quote++;

                if (EventArgumentBuilder[i] == '"')
                    DoubleQuote++;
            }

            // The argument must hold exactly two '&' and no single or double quotes. Anything else
            // yields an error option and CallBackQuery is not raised.
            if (Amppersand != 2 || Quote != 0 || DoubleQuote != 0)
            {
                SetErrorMessageInComboContent("Caracter no permitido");
                return;
            }

            // The two '&' give three parts, and only the first two are read. Each loses its first
            // 13 characters, so a part "abcdefghijklmXYZ" yields "XYZ". A part shorter than 13
            // characters makes Remove throw.
            string[] TextBuffer = eventArgument.Split('&');
            // The value of the item to search.
            string ItemToSearch = TextBuffer[0].Remove(0, 13);
            // The text to search.
            string TextToSearch = TextBuffer[1].Remove(0, 13);

            RaiseCallBackQueryAndPrepareComboContent(ItemToSearch, TextToSearch);
        }

        /// <summary>
        /// Fills ComboContent with either the result select or a single error option.
        /// GetCallbackResult and the postback path in Render both read it. With no CallBackQuery
        /// handler the count stays 0, which gives the no-data message.
        /// </summary>
        private void RaiseCallBackQueryAndPrepareComboContent(string itemToSearch, string textToSearch)
        {
            bool hasItemsToShow = false;
            int ResultsCount = 0;
            StringBuilder TextToInyect = new StringBuilder();

            // Raise CallBackQuery Event
            if (CallBackQuery != null)
            {
                CallBackQueryEventArgs e = new CallBackQueryEventArgs(itemToSearch, textToSearch);
                CallBackQuery(this, e);

                ResultsCount = e.ComboBoxItemList.Count;

                // Results are shown only for 1 to MaxRecords items. With MaxRecords at 500, a
                // result of 501 items gives the too-many message.
                if (ResultsCount > 0 && ResultsCount <= _MaxRecords)
                {
                    hasItemsToShow = true;

                    TextToInyect.Append("<?xml version=\"1.0\" encoding=\"utf-8\" ?>");
                    // The result select passes true to ComboCtrlUpdater, while the search select
                    // passes false. Its class attribute is always empty.
                    TextToInyect.AppendFormat("<select id=\"{0}Choice\" onchange=\"ComboCtrlUpdater('{0}', true)\" class=\"{1}\" {2} tabindex=\"{3}\">",
                        ClientID, "", GetSkinnedStyle(Width), TabIndex);

                    for (int i = 0; i < e.ComboBoxItemList.Count; i++)
                    {
                        string selected = "";

                        // _selectedIndex comes from the hidden box, so the option at the
                        // previously chosen position is preselected.
                        if (i == this._selectedIndex)
                        {
                            selected = " selected=\"selected\"";
                        }

                        // Value and text come from the CallBackQuery handler and are
                        // attribute-encoded before going into the markup.
                        TextToInyect.AppendFormat("<option value=\"{0}\" {1}>",
                        System.Web.HttpUtility.HtmlAttributeEncode(e.ComboBoxItemList[i].Value), selected);
                        TextToInyect.Append(System.Web.HttpUtility.HtmlAttributeEncode(e.ComboBoxItemList[i].Text));
                        TextToInyect.Append("</option>");
                    }

                    TextToInyect.Append("</select>");
                }
            }


            if (hasItemsToShow)
            {
                ComboContent = TextToInyect.ToString();
            }
            else
            {
                // A positive count that produced no items must exceed MaxRecords.
                if (ResultsCount == 0)
                    SetErrorMessageInComboContent("No hay datos para mostrar.");
                else
                    SetErrorMessageInComboContent("Demasiados items para mostrar.");
            }
        }

        /// <summary>
        /// The error option uses value "-1", the same as the empty state, and its select has no
        /// onchange handler.
        /// </summary>
        private void SetErrorMessageInComboContent(string errorMessage)
        {
            StringBuilder TextToInyect = new StringBuilder();
            TextToInyect.Append("<?xml version=\"1.0\" encoding=\"utf-8\" ?>");
            TextToInyect.AppendFormat("<select id=\"{0}Choice\" class=\"{1}\" {2} tabindex=\"{3}\">",
                ClientID, "", GetSkinnedStyle(Width), TabIndex);
            TextToInyect.Append("<option value=\"-1\">");
            TextToInyect.Append(errorMessage);
            TextToInyect.Append("</option>");
            TextToInyect.Append("</select>");

            ComboContent = TextToInyect.ToString();
        }

        #endregion

        #region Helper Functions

        internal string GetImageShowUrl()
        {
            return Page.ClientScript.GetWebResourceUrl(typeof(ComboBox), "Cooperator.Framework.Web.Controls.Resources.ComboBoxShow.gif");
        }

        internal string GetImageOkUrl()
        {
            return Page.ClientScript.GetWebResourceUrl(typeof(ComboBox), "Cooperator.Framework.Web.Controls.Resources.ComboBoxOk.gif");
        }

        internal string GetImageCancelUrl()
        {
            return Page.ClientScript.GetWebResourceUrl(typeof(ComboBox), "Cooperator.Framework.Web.Controls.Resources.ComboBoxCancel.gif");
        }

        /// <summary>
        /// Copy the skin applied to the item to the rendered control so the combo can be dinamic change its size.
        /// </summary>
        internal string GetSkinnedStyle(Unit width)
        {
            // Get the ControlRenderedString rendered to the sream to exctract the current style
            // that the web form skin applies to the control.
            // -------------------------------------------------------------------------------
            if (string.IsNullOrEmpty(_ControlRenderedString))
            {
                // The base WebControl markup is rendered once per instance and cached. Every later
                // call, whatever its width, reuses that rendering.
                StringWriter StrW = new StringWriter();
                HtmlTextWriter TR = new HtmlTextWriter(StrW);
                base.Render(TR);
                _ControlRenderedString = StrW.ToString();
            }

            StringBuilder Data = new StringBuilder(_ControlRenderedString);

            // Extract the style that the skin has rendered for the control.
            // -------------------------------------------------------------------------------
            int PosStyle = Data.ToString().ToLower().IndexOf(" style=");
            int PosWidth = 0;

            // When no style was rendered, only the requested width is emitted, or nothing when the
            // width is empty.
            if (PosStyle == -1)
            {
                if (width.IsEmpty)
                    return "";

                return String.Format(" style=\"width:{0};\"", width.ToString());
            }

            // Keeps the text from " style=" through the last double quote. For <span
            // style="color:red;width:100px;"></span> it leaves  style="color:red;width:100px;".
            Data.Remove(0, PosStyle);

            PosStyle = Data.ToString().ToLower().LastIndexOf("\"");
            Data.Remove(PosStyle + 1, Data.Length - (PosStyle + 1));

            //  Look for the width style attribute existence.
            // -------------------------------------------------------------------------------
            PosStyle = Data.ToString().ToLowerInvariant().IndexOf(";width:");
            // Only a width preceded by ';' is found here, so a width that opens the style is not.
            // PosWidth is the ';' that ends it.
            if (PosStyle != -1)
            {
                PosWidth = Data.ToString().ToLowerInvariant().IndexOf(";", PosStyle + 1);
            }


            // With an empty width, ";width:100px" is removed, leaving  style="color:red;".
            if (width.IsEmpty)
            {
                //  If the user did not specified the width property but the skin does, we remove
                //  the width skin.
                // -------------------------------------------------------------------------------
                if (PosStyle != -1 && PosWidth != -1)
                    Data.Remove(PosStyle, PosWidth - PosStyle);
            }
            else
            {
                //  If the user specified the width property but the skin does not, we
                //  add the width property.
                // -------------------------------------------------------------------------------
                if (PosStyle == -1)
                {
                    // Drops the closing quote and appends the width, so style="color:red;" becomes
                    // style="color:red;;width:50px;".
                    Data.Remove(Data.Length - 1, 1);
                    Data.AppendFormat(";width:{0};\"", width.ToString());
                }
                else
                {
                    //  If both, the user and the skin, specify the width property, we combine 
                    //  both of them and replace them on the style attribute of the rendered control.
                    // -------------------------------------------------------------------------------
                    if (PosStyle != -1 && PosWidth != -1)
                    {
                        // Replace acts on every occurrence of the matched text, for example
                        // ";width:100px" becoming ";width:50px".
                        string styleToRemplace = Data.ToString().Substring(PosStyle, PosWidth - PosStyle);
                        Data.Replace(styleToRemplace, String.Format(";width:{0}", width.ToString()));
                    }
                }
            }

            return Data.ToString();
        }

        /// <summary>
        /// Creates two JavaScript functions that help to work with and without AutoPostback.
        /// </summary>
        /// <returns>A <see cref="string"/> containing the client scripts.</returns>
        private string JavaScriptFunctions()
        {
            // Emits three functions per control: {Id}DoPostBack, {Id}DoCallBack(params), and
            // {Id}EventHandler, which puts the callback result into the {Id}Principal div.
            StringBuilder Functions = new StringBuilder();

            Functions.Append("// Esta funcion dipara el Postback o la funcion cliente para el control {Id}. {Enter}");
            Functions.Append("function {Id}DoPostBack() { {Enter}");
            Functions.Append("    {PostBackEventReference}; {Enter}"); // Do a postback or a client function
            Functions.Append("} {Enter}");
            Functions.Append("{Enter}");

            Functions.Append("// Esta funcion dipara el callback para el control {Id}. {Enter}");
            Functions.Append("function {Id}DoCallBack(params) { {Enter}");
            Functions.Append("    {CallBackEventReference}; {Enter}"); // Do a callback
            Functions.Append("} {Enter}");
            Functions.Append("{Enter}");

            Functions.Append("// Esta funcion es llamada por Asp.net una vez que se hizo el callback y recibe los datos desde el servidor. {Enter}");
            Functions.Append("function {Id}EventHandler(result, context) { {Enter}");
            Functions.Append("    document.all['{Id}'+'Principal'].innerHTML = result; {Enter}"); // Loads with the result from server.
            Functions.Append("    ComboCtrlUpdater('{Id}', false); {Enter}"); // Updates the control view status.
            Functions.Append("} {Enter}");

            // Replaces {PostBackEventReference} parameter
            if (_AutoPostBack)
            {
                // The postback carries "ItemChanged" and reaches RaisePostBackEvent. Without
                // AutoPostBack, the client function name is emitted as written, or nothing is
                // emitted when it is null.
                Functions.Replace("{PostBackEventReference}", Page.ClientScript.GetPostBackEventReference(this, "ItemChanged"));
            }
            else
            {
                if (_itemChangedClientFunction != null)
                {
                    Functions.Replace("{PostBackEventReference}", _itemChangedClientFunction);
                }
                else
                {
                    Functions.Replace("{PostBackEventReference}", "");
                }
            }

            // Replaces {EventHandler} parameter
            string EventHandler = String.Format("{0}EventHandler", ClientID);
            // The client variable params is the argument, null is the context, and useAsync is
            // false.
            Functions.Replace("{CallBackEventReference}",
                Page.ClientScript.GetCallbackEventReference(this, "params", EventHandler, "null", false));

            // Replace Properties tags
            Functions.Replace("{Enter}", "\r\n");
            Functions.Replace("{Id}", this.ClientID);

            return Functions.ToString();
        }

        #endregion

        #region Render

        /// <summary>
        /// Prepares the control to be rendered. Register the client javascript code into
        /// the target browser.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            // Register javascript for all controls on the page.
            Page.ClientScript.RegisterClientScriptResource(typeof(ComboBox), "Cooperator.Framework.Web.Controls.Resources.ComboBox.js");

            // Registered once per ClientID with script tags added, so each ComboBox on a page gets
            // its own functions.
            if (!Page.ClientScript.IsClientScriptBlockRegistered(ClientID))
            {
                Page.ClientScript.RegisterClientScriptBlock(typeof(string), ClientID, JavaScriptFunctions(), true);
            }
        }

        /// <summary>
        /// Renders the control to the target browser.
        /// </summary>
        /// <param name="writer">An <see cref="HtmlTextWriter"/> that represents the output stream to render HTML content on the client.</param>
        protected override void Render(HtmlTextWriter writer)
        {
            // If items to search was not defined in the control, we raise an exception, so the programmer know it.
            if (_SearchItems == null)
            {
                // SearchItems is null only if the property was never read. Reading it creates an
                // empty collection, which passes this check and renders no options.
                throw new WebControlException(
                    String.Format("El Control <{0}> debe tener al menos un item en la propiedad SearchItems.", ClientID));
            }

            // Render search items
            StringBuilder buffer = new StringBuilder();

            // Render combo items
            int index = 0;
            foreach (ItemType Item in _SearchItems)
            {
                // An item's Selected flag counts only while no search item has been posted. After
                // that, the posted search combo index decides.
                if ((Item.Selected && _itemToSearch == null) || index == _comboSearchSelectedIndex)
                {
                    buffer.Append(String.Format("<option value=\"{0}\" selected=\"selected\">{1}</option>",
                            Item.Value, Item.Text));
                }
                else
                {
                    buffer.Append(String.Format("<option value=\"{0}\">{1}</option>",
                            Item.Value, Item.Text));
                }

                index++;
            }

            // Copy search items values to a hidden box.
            string HiddenBoxValue = _selectedValue + HiddenBoxSeparator +
                                    _itemToSearch + HiddenBoxSeparator +
                                    _selectedIndex + HiddenBoxSeparator +
                                    _comboSearchSelectedIndex + HiddenBoxSeparator +
                                    _selectedText;

            // Replays a search the client flagged in the MustRaiseQuery box, so its results
            // survive a postback. Setting SelectedValue or SelectedText on the server clears the
            // flag and cancels the replay.
            if (_mustRaiseQuery)
            {
                RaiseCallBackQueryAndPrepareComboContent(_itemToSearch, _textToSearch);
            }

            // Write the ComboBox control with whatever HTML markup we want.
            StringBuilder SrchBox = new StringBuilder(ControlTemplate);

            // Only here is the principal combo built from ComboContent. Otherwise the placeholder
            // select showing InitialText is rendered.
            if (Page.IsPostBack && _mustRaiseQuery)
            {
                StringBuilder PrincipalCombo = new StringBuilder(PrincipalComboTemplateForPostBack);
                PrincipalCombo.Replace("{SelectItem}", _ComboContent);
                SrchBox.Replace("{PrincipalCombo}", PrincipalCombo.ToString());
            }
            else
            {
                SrchBox.Replace("{PrincipalCombo}", PrincipalComboTemplate);
            }

            // Each template is inserted before its own placeholders are filled. A placeholder
            // filled before its template is in would stay literal in the output.
            SrchBox.Replace("{SearchCombo}", SearchComboTemplate);
            SrchBox.Replace("{SearchOptions}", buffer.ToString());
            SrchBox.Replace("{InputBox}", TextToSearchInputBoxTemplate);

            string TxtSearchOnFocus = "";
            if (_SelectOnFocus)
            {
                TxtSearchOnFocus = "onfocus=\"this.select()\"";
            }

            string TxtSearchAutoComplete = "";
            if (!_AutoComplete)
            {
                TxtSearchAutoComplete = "autocomplete=\"off\"";
            }

            SrchBox.Replace("{TxtSearchOnFocus}", TxtSearchOnFocus);
            SrchBox.Replace("{TxtSearchAutoComplete}", TxtSearchAutoComplete);

            SrchBox.Replace("{TextToSearch}", System.Web.HttpUtility.HtmlAttributeEncode(_textToSearch));

            SrchBox.Replace("{HiddenBoxTemplate}", HiddenBoxTemplate);
            // Attribute-encoded here and HTML-decoded in OnInit before splitting on the separator.
            SrchBox.Replace("{HiddenBoxInitvalue}", System.Web.HttpUtility.HtmlAttributeEncode(HiddenBoxValue));
            SrchBox.Replace("{HiddenBoxMustRaiseQueryTemplate}", MustRaiseQueryHiddenBoxTemplate);
            // Written as "True" or "False", which Convert.ToBoolean reads back in OnInit on the
            // next request.
            SrchBox.Replace("{HiddenBoxMustRaiseQuery}", _mustRaiseQuery.ToString());

            SrchBox.Replace("{TabIndex}", TabIndex.ToString());
            SrchBox.Replace("{InitialText}", System.Web.HttpUtility.HtmlAttributeEncode(_selectedText));

            SrchBox.Replace("{ImageShow}", ImageShowTemplate);
            SrchBox.Replace("{ImageShowUrl}", GetImageShowUrl());
            SrchBox.Replace("{ImageShowAltText}", ImageShowAltText);

            SrchBox.Replace("{ImageOk}", ImageOkTemplate);
            SrchBox.Replace("{ImageOkUrl}", GetImageOkUrl());
            SrchBox.Replace("{ImageOkAltText}", ImageOkAltText);

            SrchBox.Replace("{ImageCancel}", ImageCancelTemplate);
            SrchBox.Replace("{ImageCancelUrl}", GetImageCancelUrl());
            SrchBox.Replace("{ImageCancelAltText}", ImageCancelAltText);

            SrchBox.Replace("{CssClass}", this.CssClass);
            // Each style call reuses the cached rendering with a different width.
            SrchBox.Replace("{PrincipalComboStyle}", GetSkinnedStyle(Width));
            SrchBox.Replace("{SearchComboStyle}", GetSkinnedStyle(_SearchComboWidth));
            SrchBox.Replace("{TextToSearchTextBoxStyle}", GetSkinnedStyle(_TextBoxWidth));

            // {Id} and {Enter} are replaced only after every template has been inserted, since all
            // templates use them.
            SrchBox.Replace("{Id}", this.ClientID);
            SrchBox.Replace("{Enter}", "\r\n");


            // Class placeholders are filled after the templates. A null class writes no attribute,
            // while an empty string writes class="".
            if (CssClassImageShow == null)
                SrchBox.Replace("{ClassImageShow}", "");
            else
                SrchBox.Replace("{ClassImageShow}", String.Format("class=\"{0}\"", CssClassImageShow));

            if (CssClassImageOk == null)
                SrchBox.Replace("{ClassImageOk}", "");
            else
                SrchBox.Replace("{ClassImageOk}", String.Format("class=\"{0}\"", CssClassImageOk));

            if (CssClassImageCancel == null)
                SrchBox.Replace("{ClassImageCancel}", "");
            else
                SrchBox.Replace("{ClassImageCancel}", String.Format("class=\"{0}\"", CssClassImageCancel));

            if (CssClassTextBox == null)
                SrchBox.Replace("{TextToSearchTextBoxClass}", "");
            else
                SrchBox.Replace("{TextToSearchTextBoxClass}", String.Format("class=\"{0}\"", CssClassTextBox));

            if (CssClassSearchCombo == null)
                SrchBox.Replace("{ClassSearchItems}", "");
            else
                SrchBox.Replace("{ClassSearchItems}", String.Format("class=\"{0}\"", CssClassSearchCombo));

            if (CssClass == null)
                SrchBox.Replace("{ClassPrincipalCombo}", "");
            else
                SrchBox.Replace("{ClassPrincipalCombo}", String.Format("class=\"{0}\"", CssClass));

            writer.Write(SrchBox.ToString());
        }

        #endregion
    }
}
