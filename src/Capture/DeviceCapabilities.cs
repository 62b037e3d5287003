/*
 * Three-state flags: a feature is unsupported, disabled or enabled.
 */
namespace StreamingAssistant.Capture
{
internal enum AudioState
{
    Unsupported,
    Disabled,
    Enabled,
}

internal enum PtzSupport
{
    Unsupported,
    Disabled,
    Enabled,
}
}
