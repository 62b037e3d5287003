/*
 * Pairs a Uri with the ICredentials for reaching it; the constructor sets both, and outside code
 * cannot change them.
 */
using System;
using System.Net;

namespace StreamingAssistant.DecoderInstallation
{
    class DecoderCab
    {
        /// <summary>
        /// Neither argument is checked, so a null is stored as given.
        /// </summary>
        public DecoderCab(Uri location, ICredentials credentials)
        {
            this.Location = location;
            this.Credentials = credentials;
        }

        #region Properties

        public Uri Location { get; private set; }

        public ICredentials Credentials { get; private set; }

        #endregion
    }
}
