/*
 * Lists the states a decoder package can report, including Installing and Error.
 */
namespace StreamingAssistant.DecoderInstallation {
    enum DecoderPackageState {
        Unavailable,
        Available,
        Installing,
        Installed,
        Error
    }
}
