// Imported by the main form; nothing from it is used.
namespace Evvovik_Converter
{
}
