// Stand-in for the ADODB Parameters collection (ADO, COM) of a Command.
namespace ADODB;

using System.Collections.Generic;

public class Parameters
{
    /// <summary>
    /// In the order appended, which is the order of the ? placeholders.
    /// </summary>
    internal readonly List<Parameter> Items = new List<Parameter>();

    public void Append(Parameter parameter)
    {
        Items.Add(parameter);
    }
}
