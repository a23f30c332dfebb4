/*
 * Holds the mapping name, header text and width of one alarm column as a plain mutable record
 * behind IColumnInfo. The parameterless constructor leaves both strings null and the width zero
 * until the properties are set.
 */
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Logic
{
	public class AlarmColumnInfo : IColumnInfo
	{
		private string m_mappingName;

		private string m_headerName;

		private double m_columnWidth;

		public AlarmColumnInfo()
		{
		}

		/// <summary>
		/// Stores the three values exactly as given, with no checks for null names or a negative
		/// width.
		/// </summary>
		public AlarmColumnInfo(string mappingName, string headerName, double columnWidth)
		{
			m_mappingName = mappingName;
			m_headerName = headerName;
			m_columnWidth = columnWidth;
		}

		public string MappingName
		{
			get
			{
				return m_mappingName;
			}
			set
			{
				m_mappingName = value;
			}
		}

		public string HeaderName
		{
			get
			{
				return m_headerName;
			}
			set
			{
				m_headerName = value;
			}
		}

		public double ColumnWidth
		{
			get
			{
				return m_columnWidth;
			}
			set
			{
				m_columnWidth = value;
			}
		}
	}
}
