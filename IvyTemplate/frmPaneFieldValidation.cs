namespace IvyTemplate
{
    /// <summary>
    /// The unit test of the field selected in the template explorer: an expression over value
    /// that says whether the field's result is valid.
    /// </summary>
    public class frmPaneFieldValidation : frmPaneFieldCode
    {
        public frmPaneFieldValidation()
        {
            Text = "Field Validation";
        }

        protected override string FieldText
        {
            get { return selectedField.UnitTest; }
            set { selectedField.UnitTest = value; }
        }
    }
}
