// Namespaces the files import that supply no type of their own here; declared so the imports
// resolve.

namespace FenraNo.CustomEventArgs
{
}

namespace FenraNo.Tools
{
}

namespace FenraNo.Utilities
{
}

namespace FenraNo.Utilities.Conversions
{
}

namespace FenraNo.Utility
{
}

namespace SiControls.PropertyValidation
{
}
