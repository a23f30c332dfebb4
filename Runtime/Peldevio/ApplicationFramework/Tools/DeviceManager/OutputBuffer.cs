using System.Windows.Forms;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.DeviceManager
{
    /// <summary>
	/// Stores the messages in the buffer and calls the output device to write the messages
	/// received from the caller to the destination e.g. printer, email, web server or file.
	/// </summary>
	public class OutputBuffer : IOutputBuffer
	{
		#region Constructor

		/// <summary>
		/// Creates a new Output buffer for the specified output device
		/// </summary>
		/// <param name="outputDevice"></param>
		/// <param name="maxBufferSize">The maximum size of the buffer before flushed.</param>
		public OutputBuffer(IOutputDevice outputDevice, int maxBufferSize)
		{
			this.outputDevice = outputDevice;
			this.recordLength = outputDevice.Name;
			this.bufferContent = string.Empty;
			this.textLength = 0;
			this.bufferSize = maxBufferSize;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Stores the text in the buffer and writes it to the output device if the buffer is full.
		/// </summary>
		/// <param name="text"></param>
		protected void WriteToBuffer(string text)
		{
			this.bufferContent += text;
			++this.textLength;

            if (!this.flushBeforeNextMessage())
			    return;
			
            this.Flush();
		}

		/// <summary>
		/// Writes the buffer to the output device and clears it.
		/// </summary>
		protected void Flush()
		{
			try
			{
				this.outputDevice.WriteText(this.bufferContent);
			}
			catch
			{
			    MessageBox.Show(this.bufferContent, this.outputDevice.Name);
			}

			this.bufferContent = string.Empty;
			this.textLength = 0;
		}

        private bool flushBeforeNextMessage()
        {
            return this.textLength >= this.bufferSize;
        }

		#endregion
        
        #region Explicit IOutputBuffer Implementation
		
		void IOutputBuffer.Flush()
		{
			Flush();
		}

		void IOutputBuffer.WriteToBuffer(string text)
		{
			WriteToBuffer(text);
		}
		
	    #endregion

		#region Members
        
		private string recordLength;
		private string bufferContent;
		private readonly IOutputDevice outputDevice;
		private int textLength;
		private readonly int bufferSize;
		
		#endregion
	}
}
