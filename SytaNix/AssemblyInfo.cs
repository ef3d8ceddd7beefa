// The editor checks the licence itself (License) and reads a section's parser (Section.BaseParser).
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("IvyTemplate")]
