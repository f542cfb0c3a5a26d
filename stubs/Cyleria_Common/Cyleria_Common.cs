// Stand-in for the Cyleria_Common library that RetractorFunc.cs names in a using directive.
// Nothing of it is used by name, so the namespace alone stands for it.
namespace Cyleria_Common
{
}
