/*
 * Reads tab-separated text files for the loaders. ReadAllStringsFromFirstColumn returns the first
 * cell of each line. ReadTable turns every column after the first into a DataTable that maps the
 * first column's row names to that column's cells. Both skip lines whose first cell starts with
 * '*'. Read and path errors are caught and logged through Log, keeping whatever lines were read
 * before the failure. GetFirstDataColumnOfTable wraps ReadTable and never returns null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
namespace Interplanetary {
public static class FileReader
	{
		// Reads data (must be a single column, introduced with column marker) from tab-limited files.
		public static List<string> ReadAllStringsFromFirstColumn(string filepath)
		{
			Log log = new Log ("file_reader");
			List<string> node = new List<string>();
				
			// No log entry is written when the file is absent here, unlike ReadTable; the caller
			// just gets an empty list.
			if (File.Exists(filepath))
			{
						int maxCols = 0;
						List<string[]> data = new List<string[]>();
						
						// Read the data
						try
						{
							using (TextReader tr = File.OpenText(filepath)) //THROWS UnauthorizedAccessException, 
							{														// FileNotFoundException, IOException
								string line = string.Empty;
								while ((line = tr.ReadLine()) != null)
								{
									// An empty line splits into one empty cell, so each blank line
									// adds an empty string to the result.
									string[] lineData = line.Split('\t'); //THROWS ArgumentException,
																			// ArgumentNullException															
									data.Add(lineData);
									if (lineData.Length > maxCols)
									{
										maxCols = lineData.Length;
									}
								}
							}
						}
						catch (System.UnauthorizedAccessException uae) {
							log.LogDebug ("Lacking permission to open file " + filepath + ".", uae);
						} catch (FileNotFoundException fnf) {
							log.LogDebug ("File not found: " + filepath + ".", fnf);
						} catch (System.IO.IOException ioe) {
							log.LogDebug (ioe.Message + " File might be open in another application. Offending file: " + filepath, ioe);
						} catch (Exception e) {
							if (e is System.ArgumentException ||
								e is System.ArgumentNullException ||
								e is System.IO.PathTooLongException ||
								e is System.IO.DirectoryNotFoundException ||
								e is System.NotSupportedException) {
								log.LogDebug ("Filepath is invalid: " + filepath + ".", e);
							} else {
								log.LogDebug ("Unknown exception catched when opening file " + filepath + ".", e);
							}
						}
						
							// Runs even after a caught exception, so lines read before the failure
							// are still returned.
							for (int i = 0; i < data.Count; i++)
							{
								string[] rowData = data[i];
								
								string head = string.Empty;
								if (rowData.Length > 0)
								{
									head = rowData[0];
								}
								
								// Ignore entire lines with commenting star '*' on the first column
								if (!head.StartsWith("*"))
								{
									node.Add(head);
								}
							}
			}

			return node;
		}
		
		// Reads data (with column marker designating the title of the data column) from tab-limited files.
		public static List<DataTable> ReadTable(string filepath)
		{
			Log log = new Log ("file_reader");
			List<DataTable> node = new List<DataTable>();
				
			if (File.Exists(filepath))
			{
						int maxCols = 0;
						List<string[]> data = new List<string[]>();
						
						// Read the data
						try
						{
							using (TextReader tr = File.OpenText(filepath)) //THROWS UnauthorizedAccessException, 
							{														// FileNotFoundException, IOException
								string line = string.Empty;
								while ((line = tr.ReadLine()) != null)
								{
									string[] lineData = line.Split('\t'); //THROWS ArgumentException,
																			// ArgumentNullException															
									data.Add(lineData);
									if (lineData.Length > maxCols)
									{
										maxCols = lineData.Length;
									}
								}
							}
						}
						catch (System.UnauthorizedAccessException uae) {
							log.LogDebug ("Lacking permission to open file " + filepath + ".", uae);
						} catch (FileNotFoundException fnf) {
							log.LogDebug ("File not found: " + filepath + ".", fnf);
						} catch (System.IO.IOException ioe) {
							log.LogDebug (ioe.Message + " File might be open in another application. Offending file: " + filepath, ioe);
						} catch (Exception e) {
							if (e is System.ArgumentException ||
								e is System.ArgumentNullException ||
								e is System.IO.PathTooLongException ||
								e is System.IO.DirectoryNotFoundException ||
								e is System.NotSupportedException) {
								log.LogDebug ("Filepath is invalid: " + filepath + ".", e);
							} else {
								log.LogDebug ("Unknown exception catched when opening file " + filepath + ".", e);
							}
						}
						
						// Starts at 1 because column 0 holds the row names. Example: the lines
						// "id\tfarm\tmine" and "hp\t5" give maxCols 3, so c=1 yields {id: farm,
						// hp: 5} and c=2 yields {id: mine, hp: ""}, with an empty cell filled in
						// for the short row. A file with only one column gives no tables.
						for (int c = 1; c < maxCols; c++)
						{
						    // Case-insensitive keys, so rows named "HP" and "hp" collide, and
						    // lookups ignore case.
						    Dictionary<string, string> dict = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);  
							
							// Create a dictionary per column
							for (int i = 0; i < data.Count; i++)
							{
								string[] rowData = data[i];
								
								string head = string.Empty;
								if (rowData.Length > 0)
								{
									head = rowData[0];
								}
								string cell = string.Empty;
								if (rowData.Length > c)
								{
									cell = rowData[c];
								}
								
								// Ignore entire lines with commenting star '*' on the first column
								if (!head.StartsWith("*"))
								{
									try {
										// A second row with the same name throws here and is
										// logged, which includes a second blank line, so the first
										// value stays in the dictionary.
										dict.Add(head, cell); // THROWS ArgumentNullException, ArgumentException
									} catch (System.ArgumentNullException ane) {
										log.LogDebug ("Tried to insert a null key in a dictionary when reading file " + filepath + ".", ane);
									} catch (System.ArgumentException ae) {
										log.LogDebug ("Two columns have the same title in the file " + filepath + ".", ae);
									}
								}
							}
							
							// Store the column in a list of DataTable objects
							DataTable dt = new DataTable(dict, Path.GetFileName(filepath));
							node.Add(dt);
						}
			} else {
				// Only this branch logs a missing file; a file that exists but then fails to open
				// is logged by the catch blocks above instead.
				log.LogDebug ("File not found: " + filepath + ".");
			}

			return node;
		}
		
		// Get the first columns of data from tab-limited files.
		public static DataTable GetFirstDataColumnOfTable(string filepath)
		{
			DataTable dtable = null;
			List<DataTable> tables = ReadTable(filepath);
			
			if (tables.Count > 0)
			{
				dtable = tables[0];
			}
			else
			{
				// The fallback table has no entries and uses the default comparer rather than
				// ReadTable's case-insensitive one. Callers still get a non-null table and can
				// look up keys without a null check.
				Log log = new Log ("file_reader");
				log.LogDebug ("Tried to read one column from a file " + filepath + ", didn't find that many columns in the file.");
				Dictionary<string, string> dict = new Dictionary<string, string>();
				dtable = new DataTable(dict, Path.GetFileName(filepath));
			}
			
			return dtable;
		}
	
	}
}
