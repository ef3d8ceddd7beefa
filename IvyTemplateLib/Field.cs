/*
 * A bindable record for one field: its name, code, unit test text, data type, output flag,
 * description, sort order and a free tag. Every property follows the same pattern: the getter
 * returns a private backing field, and the setter stores the new value and then raises
 * PropertyChanged with that property's name, so any bound view refreshes. The event fires on every
 * assignment, even when the value is unchanged.
 */
using SytaNix;
using Microsoft.CodeAnalysis;

namespace IvyTemplateLib
{
    using System.ComponentModel;

    public class Field : INotifyPropertyChanged
    {
        #region private
        private string _Name;
        private string _Code;
        private string _UnitTest;
        /// <summary>
        /// Until it is assigned, DataType reports "dynamic" rather than null.
        /// </summary>
        private string _DataType = "dynamic";
        /// <summary>
        /// A new field counts as included in output until it is set to false.
        /// </summary>
        private bool _IncludeInOutput = true;
        private string _Description;
        private int _SortOrder;
        /// <summary>
        /// Held as a plain object that this class never reads, so callers can attach any value.
        /// </summary>
        private object _Tag;

        #endregion

        #region Properties

        public string Name {
            get { return _Name; }
            set {
                _Name = value;
                // The literal must match the property name exactly, or bound listeners will not
                // update.
                NotifyPropertyChanged("Name");
            }
        }

        public string Code {
            get { return _Code; }
            set {
                _Code = value;
                NotifyPropertyChanged("Code");
            }
        }

        public string UnitTest
        {
            get { return _UnitTest; }
            set
            {
                _UnitTest = value;
                NotifyPropertyChanged("UnitTest");
            }
        }

        public string DataType
        {
            get { return _DataType; }
            set
            {
                _DataType = value;
                NotifyPropertyChanged("DataType");
            }
        }

        public bool IncludeInOutput
        {
            get { return _IncludeInOutput; }
            set
            {
                _IncludeInOutput = value;
                NotifyPropertyChanged("IncludeInOutput");
            }
        }
        public string Description
        {
            get { return _Description; }
            set
            {
                _Description = value;
                NotifyPropertyChanged("Description");
            }
        }

		public int SortOrder
		{
			get { return _SortOrder; }
			set
			{
				_SortOrder = value;
				NotifyPropertyChanged("SortOrder");
			}
		}

        public object Tag
        {
            get { return _Tag; }
            set
            {
                _Tag = value;
                NotifyPropertyChanged("Tag");
            }
        }

        #endregion

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// With no subscribers the null-conditional call does nothing. Called with no argument, it
        /// sends an empty name, which by convention means all properties changed.
        /// </summary>
        private void NotifyPropertyChanged(string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
