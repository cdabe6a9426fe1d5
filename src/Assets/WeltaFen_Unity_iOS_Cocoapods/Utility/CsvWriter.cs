using System;
using IO = System.IO;

using UnityEngine;

/// <summary>
/// Outputs a csv file from filepath.
/// </summary>
public class CsvWriter: IDisposable
{
	private const string DEFAULT_FILENAME = "CsvFile.csv";
	private const string DEFAULT_DELIMITER = ",";
	
	//Members
	private IO.StreamWriter m_streamwriter;
	private bool m_is_disposed = false;
	private string m_filename = DEFAULT_FILENAME;//Filename of csv file.
	private string m_delimiter = DEFAULT_DELIMITER;//Delimiter used to separate items.
	private bool m_is_current_row_empty = true;//Is the current row empty?
	
	/// <summary>
	/// The file is opened in the constructor under persistentDataPath. With append false, an
	/// existing file of that name is truncated.
	/// </summary>
	public CsvWriter(string csv_filename = DEFAULT_FILENAME, string delimiter = DEFAULT_DELIMITER, bool append = false)
	{
		if(csv_filename == null)
		{
			throw (new ArgumentNullException("csv_filename"));
		}
    	
		if(delimiter == null)
		{
			throw (new ArgumentNullException("delimiter"));
		}

		m_filename = csv_filename;
		
		//Initialize the streamwriter.
		m_streamwriter = new IO.StreamWriter(OutputFilepath, append);
		
		m_delimiter = delimiter;//Save the delimiter to the member.
	}
	
	public string OutputFilepath { get {
			return Application.persistentDataPath + "/" + m_filename;
		}
	}
	
	/// <summary>
	/// Creates the new row.
	/// </summary>
	public void create_new_row()
	{
		check_if_disposed();
		
		// The newline is written when a new row starts, so the first row needs no call; calling
		// this first leaves an empty first line.
		m_streamwriter.Write(Environment.NewLine);//Create the new row.
		m_is_current_row_empty = true;//Set the current row to empty.
	}
	
	/// <summary>
	/// Writes the field.
	/// </summary>
	/// <param name='field_value'>
	/// Field_value.
	/// </param>
	public void write_field(object field_value)
	{
		check_if_disposed();
		
		// The delimiter goes only between fields, e.g. writing 1 then 2 gives "1,2".
		if(!m_is_current_row_empty)//Check to see if the row is empty.
		{
			m_streamwriter.Write(m_delimiter);//If row is not empty, then add the delimiter.
		}
		
		// The value's text is written as is, with no quoting, so a delimiter or line break inside
		// it shows up as extra fields or rows.
		m_streamwriter.Write(field_value);//Write the item to the csv.
		m_is_current_row_empty = false;//Set the row to no longer be empty.
	}
	
	/// <summary>
	/// Flush this instance.
	/// </summary>
	/// <remarks>
	/// Use this to written all data straight to Csv file without disposing.
	/// </remarks>
	public void flush()
	{
		check_if_disposed();
		
		m_streamwriter.Flush();
	}
	
	/// <summary>
	/// Checks to see if the object has been disposed.
	/// </summary>
	private void check_if_disposed()
	{
		if(m_is_disposed)
		{
			throw (new ObjectDisposedException(GetType().FullName));
		}
	}
	
	/// <summary>
	/// Dispose this instance.
	/// </summary>
	public void Dispose()
	{
		// A second Dispose does nothing.
		if(!m_is_disposed)
		{
			// This ends a non-empty last row with a newline but adds no blank line after an empty
			// one. It runs before m_is_disposed is set, so its disposed check passes.
			if(!m_is_current_row_empty)
			{
				create_new_row();//Add a new line before closing the file.
			}
			
			m_streamwriter.Dispose();
			m_is_disposed = true;
		}
	}
}
