using System;

namespace DraveRia
{
    /// <summary>
    /// Attribute specifying extra product version information of an assembly.
    /// </summary>
    /// <remarks>
    /// This attribute should be used for informational versioning
    /// (e.g. "Alpha 0.9", "Beta 1", "RC2").
    /// For example if the version resource says 1.0.0.0, you could
    /// add <code>[assembly: ExtraVersionInformation( "Beta 1" )]</code>
    /// to assembly.cs to indicate beta 1 of version 1.0.0.0.
    /// </remarks>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple=false)]
    public sealed class ExtraVersionInformationAttribute : Attribute
    {
	    /// <summary>
	    /// Set once by the constructor and returned unchanged, null included. AllowMultiple is
	    /// false, so an assembly carries at most one such value.
	    /// </summary>
	    private string m_extraVersionInformation;


	    /// <summary>
	    /// Creates a new instance of the <see cref="ExtraVersionInformationAttribute"/> class.
	    /// </summary>
	    /// <param name="extraVersionInformation">
	    /// Extra file version information.
	    /// </param>
	    public ExtraVersionInformationAttribute( string extraVersionInformation )
	    {
		    m_extraVersionInformation = extraVersionInformation;
	    }


	    /// <summary>
	    /// Gets the extra file version information.
	    /// </summary>
	    /// <value>
	    /// A string containing extra version information
	    /// (e.g. "Alpha 0.9" or "Beta 1"); or <see langword="null"/>.
	    /// </value>
	    public string ExtraVersionInformation
	    {
		    get { return m_extraVersionInformation; }
	    }
    }
}
