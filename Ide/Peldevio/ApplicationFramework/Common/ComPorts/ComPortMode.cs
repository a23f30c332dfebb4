namespace Peldevio.ApplicationFramework.Common.ComPorts
{
	#region using


	using Peldevio.ApplicationFramework.Interfaces;

	#endregion

	/// <summary>
	/// An immutable-looking value holder whose state is only reachable and writable through
	/// IComPortMode.
	/// </summary>
	public class ComPortMode : IComPortMode
	{
		#region fields

		private string name;

		private int id;

		/// <summary>
		/// The array is stored by reference, so later changes to the caller's array show through
		/// DisableIDs.
		/// </summary>
		private int[] disableIDs;

		#endregion

		#region ctor

		/// <summary>
		/// initializes a new instance of the ComPortMode type
		/// </summary>
		/// <param name="name">name (string) of the port mode</param>
		/// <param name="id">unique identification id</param>
		/// <param name="disableIDs">array of port id's which aren't available anymore</param>
		public ComPortMode(string name, int id, int[] disableIDs)
		{
			// Arguments are stored without checks. Null name or null disableIDs are accepted.
			this.Name = name;
			this.Id = id;
			this.DisableIDs = disableIDs;
		}

		#endregion

		#region properties

		/// <summary>
		/// The private properties back the explicit interface members. Callers must hold an
		/// IComPortMode reference to read or change the values.
		/// </summary>
		private string Name
		{
			get
			{
				return this.name;
			}
			set
			{
				this.name = value;
			}
		}

		private int Id
		{
			get
			{
				return this.id;
			}
			set
			{
				this.id = value;
			}
		}

		private int[] DisableIDs
		{
			get
			{
				return this.disableIDs;
			}
			set
			{
				this.disableIDs = value;
			}
		}

		#endregion

		#region explicit interface

		string IComPortMode.Name
		{
			get
			{
				return this.Name;
			}
			set
			{
				this.Name = value;
			}
		}

		int IComPortMode.Id
		{
			get
			{
				return this.Id;
			}
			set
			{
				this.Id = value;
			}
		}

		int[] IComPortMode.DisableIDs
		{
			get
			{
				return this.DisableIDs;
			}
			set
			{
				this.DisableIDs = value;
			}
		}
		#endregion
	}
}
