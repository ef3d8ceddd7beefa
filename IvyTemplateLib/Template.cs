/*
 * A bindable template: id, name, an Extends reference, custom code, PDF read options, a list of
 * Field objects, description, sort order and tag. The constructor gives each new template a fresh
 * GUID id, points Extends at that same id, and names it "NewTemplate". Each setter stores its
 * value and raises PropertyChanged with the property's name, just as Field does.
 */
using SytaNix;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace IvyTemplateLib
{
    public class Template : INotifyPropertyChanged
    {
		private string _TemplateId;
		private string _TemplateName;
		private string _Extends;
		/// <summary>
		/// Starts as an empty string, so reading it before any assignment returns "" rather than
		/// null.
		/// </summary>
		private string _CustomCode = "";
		private string _Description;
		private int _SortOrder;
        private object _Tag;
        /// <summary>
        /// Options and the field list start as new instances, so a new template can be used without
        /// null checks until a setter assigns null.
        /// </summary>
        private PdfReadOptions _pdfReadOptions = new PdfReadOptions();
        private List<Field> _Fields = new List<Field>();

		public Template()
		{
			// Guid.ToString() gives the 36-character hyphenated form, so every template starts
			// with a distinct id.
			this.TemplateId = System.Guid.NewGuid().ToString();
			// This must follow the TemplateId assignment, or Extends would copy null. A new
			// template therefore extends itself until Extends is reassigned.
			this.Extends = TemplateId;
			this.TemplateName = "NewTemplate";
		}

		public string TemplateId
		{
			get { return _TemplateId; }
			set {
                _TemplateId = value;
                NotifyPropertyChanged("TemplateId");
            }
		}

		public string TemplateName
		{
			get { return _TemplateName; }
            set
            {
                _TemplateName = value;
                NotifyPropertyChanged("TemplateName");
            }
        }

        public string Extends
		{
			get { return _Extends; }
            set
            {
                _Extends = value;
                NotifyPropertyChanged("Extends");
            }
        }

         public string CustomCode
        {
            get { return _CustomCode; }
            set
            {
                _CustomCode = value;
                NotifyPropertyChanged("CustomCode");
            }
        }

        public PdfReadOptions PdfReadOptions
        {
            get { return _pdfReadOptions; }
            set
            {
                _pdfReadOptions = value;
                NotifyPropertyChanged("PdfReadOptions");
            }
        }

        /// <summary>
        /// PropertyChanged fires only when the whole list is replaced. List&lt;T&gt; raises no
        /// events, so Add or Remove on the existing list notifies nobody.
        /// </summary>
        public List<Field> Fields
        {
            get { return _Fields; }
            set
            {
                _Fields = value;
                NotifyPropertyChanged("Fields");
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

		public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

    }
}
