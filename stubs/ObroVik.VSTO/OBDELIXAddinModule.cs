// A stand-in for the add-in library a VSTO project references (ObroVik.VSTO), not the real thing: the module
// base class that the .vsz wizard (006) looks for in that reference before it adds a second module.
namespace ObroVik.VSTO
{
    public class OBDELIXAddinModule
    {
    }
}
