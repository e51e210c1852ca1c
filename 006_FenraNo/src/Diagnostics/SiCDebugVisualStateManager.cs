/*
 * Replaces the standard VisualStateManager so every state change can be traced when development
 * logging is on. The real transition runs first and its result is what gets logged and returned.
 * When the trace level allows, the message also lists every state group under the root with its
 * states, marking the current one.
 */
using System.Text;
using System.Windows;

namespace FenraNo.Diagnostics
{
    /// <summary>
    /// <see cref="VisualStateManager"/> that support debugging.
    /// </summary>
    public class SiCDebugVisualStateManager : VisualStateManager
    {
        /// <summary>
        /// Logs state changes when development logging is enabled. The base runs first, so the
        /// logged result is the real outcome. A state name no group defines returns false.
        /// </summary>
        protected override bool GoToStateCore(FrameworkElement control, FrameworkElement stateGroupsRoot, string stateName, VisualStateGroup group, VisualState state, bool useTransitions)
        {
            // The short-circuit means a null state returns false without calling the base.
            bool result = state != null && base.GoToStateCore(control, stateGroupsRoot, stateName, group, state, useTransitions);

            if (SiCLogger.IsDevelopmentLoggingEnabled)
            {
                // The level is set to Debug on this manager just before it is read, so the Debug
                // check below is evaluated against that value.
                SiCDebugHelper.SetTraceLevel(this, SiEDebugReason.Debug);
                if (SiCDebugHelper.GetTraceLevel(this) <= SiEDebugReason.Debug)
                {
                    var sb = new StringBuilder();
                    string separator;
                    sb.AppendFormat("{0}: GotoState('{1}', '{2}') = {3} in Group '{4}'", SiCDebugHelper.IndentifyObject(control), stateName, useTransitions, result, group != null ? group.Name : null);

                    // The group listing is added only if the Debug level set above also passes
                    // this Info comparison, which depends on how SiEDebugReason orders its values.
                    if (SiCDebugHelper.GetTraceLevel(this) <= SiEDebugReason.Info)
                    {
                        foreach (VisualStateGroup itemVSG in VisualStateManager.GetVisualStateGroups(stateGroupsRoot))
                        {
                            sb.AppendLine();
                            sb.Append("  VisualStateGroup ");
                            sb.Append(itemVSG.Name);
                            sb.Append(": ");
                            separator = "";
                            foreach (VisualState itemVS in itemVSG.States)
                            {
                                sb.Append(separator);
                                separator = ", ";
                                // The current state is bracketed, giving lines like
                                // "VisualStateGroup CommonStates: Normal, [MouseOver], Pressed".
                                if (itemVS == itemVSG.CurrentState)
                                {
                                    sb.Append('[');
                                    sb.Append(itemVS.Name);
                                    sb.Append(']');
                                }
                                else
                                    sb.Append(itemVS.Name);
                            }
                        }
                    }
                    SiCDebugHelper.TraceWithSource(new SiCCallSiteInfo(), this, "{0}", sb);
                }
            }
            return result;
        }
    }
}
