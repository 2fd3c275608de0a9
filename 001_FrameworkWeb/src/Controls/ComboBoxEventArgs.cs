/*
 * Carries data between the ComboBox control and its event handlers. A CallBackQuery handler reads
 * the chosen search option and typed text from CallBackQueryEventArgs and fills its item list,
 * which the control renders as options, or replaces with a message when the list is empty or
 * longer than MaxRecords. ItemChangedEventArgs passes the newly selected value and text to
 * ItemChanged handlers.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Cooperator.Framework.Web.Controls
{
    public class ComboBoxItem
    {
        /// <summary>
        /// Value and text start as empty strings, so an item built without setting them still
        /// renders as an empty option rather than null.
        /// </summary>
        private string _value = "";

        public string Value
        {
            get { return _value; }
            set { _value = value; }
        }

        private string _text = "";

        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }
    }

    public class ComboBoxItemList : List<ComboBoxItem>
    {
        public void AddItem(string value, string text)
        {
            ComboBoxItem Item = new ComboBoxItem();
            Item.Value = value;
            Item.Text = text;

            this.Add(Item);
        }
    }


    public class ItemChangedEventArgs : EventArgs
    {
        private string _newValue;
        private string _newText;

        /// <summary>
        /// Both values are fixed here; the properties expose no setter.
        /// </summary>
        public ItemChangedEventArgs(string newValue, string newText)
        {
            _newValue = newValue;
            _newText = newText;
        }

        public string NewValue
        {
            get
            {
                return _newValue;
            }
        }

        public string NewText
        {
            get
            {
                return _newText;
            }
        }
    }


    public class CallBackQueryEventArgs : EventArgs
    {
        private ComboBoxItemList _comboBoxItemList;
        private string _ItemToSearch;
        private string _TextToSearch;

        public string ItemToSearch
        {
            get { return _ItemToSearch; }
            set { _ItemToSearch = value; }
        }

        public string TextToSearch
        {
            get { return _TextToSearch; }
            set { _TextToSearch = value; }
        }

        public CallBackQueryEventArgs(string itemToSearch, string textToSearch)
        {
            // The list is created once and has no setter, so handlers must add to it rather than
            // replace it.
            _comboBoxItemList = new ComboBoxItemList();
            ItemToSearch = itemToSearch;
            TextToSearch = textToSearch;
        }

        public ComboBoxItemList ComboBoxItemList
        {
            get
            {
                return _comboBoxItemList;
            }
        }
    }
}
