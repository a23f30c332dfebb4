/*
 * Holds one system signal for tag and alarm import: an IO address normalised by ParseAddress, the
 * controller it belongs to, and an optional system tag. Addresses containing D4 are cut at the
 * first dot and put on controller 2, while all others are kept whole on controller 1.
 * ShouldBeAddedInImport combines the address and the tag, so a signal built only from a system tag
 * is still imported.
 */
using Peldevio.ApplicationFramework.Tools.SystemTag;
using System;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters.Helpers
{
    public class SystemSignal
    {
        /// <summary>
        /// IO address.
        /// </summary>
        private string signalAddress;
        private SystemTagInfo correspondingSystemTag;
        private int controllerNumber;

        /// <summary>
        /// Gets a value indicating whether this instance is used.
        /// </summary>
        public bool IsUsed
        {
            get { return !string.IsNullOrEmpty(signalAddress); }
        }

        public SystemTagInfo CorrepsondingSystemTag
        {
            get { return correspondingSystemTag; }
            set { correspondingSystemTag = value; }
        }

        public SystemSignal(string address)
        {
            ParseAddress(address);
        }

        /// <summary>
        /// Returns if System Signal should be added in Tag/Alarm imports
        /// </summary>
        public bool ShouldBeAddedInImport
        {
            get
            {
                // If System Tag is not specified
                if (string.IsNullOrEmpty(signalAddress))
                {
                    // But User overrided SystemTag
                    if (CorrepsondingSystemTag != null)
                        return true;
                    else
                        return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Leaves signalAddress null and ControllerNumber at 0 because ParseAddress is not run.
        /// IsUsed is then false, while ShouldBeAddedInImport is true whenever the tag is not null.
        /// </summary>
        public SystemSignal(SystemTagInfo systemTagInfo)
        {
            CorrepsondingSystemTag = systemTagInfo;
        }

        public string Address
        {
            get { return signalAddress; }
            // Setting goes through ParseAddress, so the getter can return a shorter string than
            // the one set, and ControllerNumber is updated as well.
            set { ParseAddress(value); }
        }

        public int ControllerNumber { get => controllerNumber; private set => controllerNumber = value; }

        private void ParseAddress(string signalAddress)
        {
            // The D4 test matches anywhere in the string; for "D4.7" the stored address becomes
            // "D4" and the controller becomes 2.
            if (!signalAddress.Contains("D4"))
            {
                this.signalAddress = signalAddress;
                this.ControllerNumber = 1;
            }
            else
            {
                this.signalAddress = signalAddress.Split('.')[0];
                this.ControllerNumber = 2;
            }
        }
    }
}
