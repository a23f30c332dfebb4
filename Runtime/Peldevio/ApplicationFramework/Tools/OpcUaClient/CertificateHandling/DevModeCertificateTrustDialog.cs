/*
 * Shows the certificate trust form modally and turns its result into a decision. Null or empty
 * input returns Reject without showing any UI, an Abort result maps to Dismissed, and any other
 * result returns the form's own Decision.
 */
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Tools.OpcUaClient.CertificateHandling
{
    internal sealed class DevModeCertificateTrustDialog : ICertificateTrustDialog
    {
        public CertificateTrustDecision Show(X509Certificate2Collection certificates)
        {
            if(certificates == null || certificates.Count == 0)
            {
                return CertificateTrustDecision.Reject;
            }

            using (var form = new CertificateTrustForm(certificates))
            {
                var dialogResult = form.ShowDialog();

                if(dialogResult == DialogResult.Abort)
                {
                    return CertificateTrustDecision.Dismissed;
                }

                return form.Decision;
            }
        }
    }
}
