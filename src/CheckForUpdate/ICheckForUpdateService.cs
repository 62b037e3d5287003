/*
 * Declares an asynchronous request for the latest product version, given the running version.
 */
using System.Threading.Tasks;

namespace StreamingAssistant.CheckForUpdate {
    interface ICheckForUpdateService {
        Task<ProductVersion> RequestLatestVersionAsync(System.Version currentversion, bool initialCheck);
    }
}
