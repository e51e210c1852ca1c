// Data/SiCObservableCollectionExtensions.cs imports FenraNo.CustomControls; this declaration keeps
// that import valid while the controls (issue 7) are not in the build.
namespace FenraNo.CustomControls
{
}
