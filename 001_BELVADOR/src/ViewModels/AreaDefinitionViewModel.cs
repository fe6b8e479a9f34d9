/*
 * Holds bindable layout and label state for defining an area: column and row counts, three text
 * values and a visibility flag. Each setter returns early when the value is unchanged. Otherwise
 * it stores the value and calls OnPropertyChanged with the property name, so a binding updates
 * only on a real change.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using BELVADOR.Model;
using BELVADOR.Model.UI;
using BELVADOR.Enum;

namespace BELVADOR.ViewModels
{
    public class AreaDefinitionViewModel : SiteViewModel, INotifyPropertyChanged
    {
        #region DisplayString Properties

        //Columns count properties
        private int _Columns;
        /// <summary>
        /// Columns and Rows accept any int, including zero or negative values; no range is checked
        /// here.
        /// </summary>
        public int Columns
        {
            get => _Columns;
            set
            {
                // Setting Columns to 4 twice raises one notification: on the second call 4 == 4,
                // so the setter returns.
                if (_Columns == value)
                    return;
                _Columns = value;
                OnPropertyChanged(nameof(Columns));
            }
        }

        private Int32 _Rows;
        public Int32 Rows
        {
            get => _Rows;
            set
            {
                if (_Rows == value)
                    return;
                _Rows = value;
                OnPropertyChanged(nameof(Rows));
            }
        }

        //Text properties
        private string _BayNumberText;
        public string BayNumberText
        {
            get => _BayNumberText;
            set
            {
                // Text comparison is by content and case-sensitive, so changing "A1" to "a1"
                // counts as a change and notifies.
                if (_BayNumberText == value)
                    return;
                _BayNumberText = value;
                OnPropertyChanged(nameof(BayNumberText));
            }
        }

        private string _OtherText;
        public string OtherText
        {
            get => _OtherText;
            set
            {
                if (_OtherText == value)
                    return;
                _OtherText = value;
                OnPropertyChanged(nameof(OtherText));
            }
        }

        private string _BayDescriptionText;
        public string BayDescriptionText
        {
            get => _BayDescriptionText;
            set
            {
                if (_BayDescriptionText == value)
                    return;
                _BayDescriptionText = value;
                OnPropertyChanged(nameof(BayDescriptionText));
            }
        }

        /// <summary>
        /// OtherIsVisible is a plain flag; setting OtherText does not change it, and nothing here
        /// ties the two together.
        /// </summary>
        private Boolean _OtherIsVisible;
        public Boolean OtherIsVisible
        {
            get => _OtherIsVisible;
            set
            {
                if (_OtherIsVisible == value)
                    return;
                _OtherIsVisible = value;
                OnPropertyChanged(nameof(OtherIsVisible));
            }
        }
        #endregion
    }
}
