namespace IvyTemplateLib
{
    /// <summary>
    /// Plain data holder; FilePath is not checked or opened here.
    /// </summary>
    public class ExternalCodeModule
    {
        /// <summary>
        /// file path for location of the module
        /// </summary>
        public string FilePath { get; set; }

        /// <summary>
        /// application defined object that can be inspected before
        /// running. This could be a class description, database with
        /// class descriptions, or anything else.
        /// </summary>
        public object Tag { get; set; }
    }
}
