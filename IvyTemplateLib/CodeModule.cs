namespace IvyTemplateLib
{
    /// <summary>
    /// Plain data holder for a module's name, code and tag; it has no behaviour and checks nothing
    /// about ModuleCode.
    /// </summary>
    public class CodeModule
    {
        /// <summary>
        /// unique name for module
        /// </summary>
        public string ModuleName { get; set; }
        /// <summary>
        /// module code. Note that is does not include namespace or anything
        /// else that would cause freestanding C# code not to run, it only includes
        /// delegate definitions, objects or methods.
        /// </summary>
        public string ModuleCode { get; set; }

        /// <summary>
        /// application defined object that can be inspected before
        /// running. This could be a class description, database with
        /// class descriptions, or anything else.
        /// </summary>
        public object Tag { get; set; }
    }

}
