/*
 * Ties a query to a temporary binary file and turns such files into collections that read their
 * rows lazily. Each file holds a string[] of column names followed by object[] rows, all written
 * with BinaryFormatter. GetCollections reads the header right away to build the columns, and gives
 * each collection a factory that reads the rows only when enumerated. Dispose deletes the file, so
 * the rows must be read before the stream is disposed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Jaltelix.Common.Model;

namespace Jaltelix.DataSource
{
	public sealed class DataSourceStream : IDisposable
	{
		public DataSourceStream(string query, string filePath)
		{
			Query = query;
			FilePath = filePath;
		}

		public string Query { get; private set; }
		public string FilePath { get; private set; }

		public void Dispose()
		{
			// Errors while deleting are swallowed, so a locked file stays on disk and Dispose does
			// not throw.
			if (File.Exists(FilePath))
			{
				try
				{
					File.Delete(FilePath);
				}
				catch
				{
					//ignored
				}
			}
		}
	}

	public static class DataSourceStreamExtensions
	{
		public static IEnumerable<Collection> GetCollections(this IEnumerable<DataSourceStream> streams)
		{
			return streams.Select(stream =>
			                      {
				                      // The record factory captures only the path, so the file is
				                      // reopened each time the records are read.
				                      Collection collection = new Collection(() => GetBinaryRecords(stream.FilePath)) {Name = stream.Query};

				                      // FileShare.None makes this open fail while another handle
				                      // on the same file is still open, such as an unfinished
				                      // record read.
				                      using (FileStream fileStream = new FileStream(stream.FilePath, FileMode.Open, FileAccess.Read, FileShare.None))
				                      {
					                      BinaryFormatter formatter = new BinaryFormatter();
					                      string[] columns = formatter.Deserialize(fileStream) as string[];

					                      if (columns != null)
					                      {
						                      // Every column is typed as a string, with length 0
						                      // and no primary key. If the header is not a
						                      // string[], Columns is left unset.
						                      collection.Columns = columns.Select(x => new Column
						                                                               {
							                                                               ColumnLength = 0,
							                                                               ColumnType = ColumnTypes.String,
							                                                               IsPrimaryKey = false,
							                                                               Name = x
						                                                               }).ToList();
					                      }
				                      }

				                      return collection;
			                      }).AsParallel();
		}

		private static IEnumerable<Record> GetBinaryRecords(string filePath)
		{
			using (FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.None))
			{
				long    filelength = fileStream.Length;
				BinaryFormatter formatter        = new BinaryFormatter();
				// The header is read and discarded so that the loop starts at the first row.
				formatter.Deserialize(fileStream); // Columns

				// Rows are read until the position reaches the length taken at open. A file
				// holding a header and two rows yields two records; a row that is not an object[]
				// gives a record with null Values.
				while (fileStream.Position != filelength)
				{
					object[] temp = formatter.Deserialize(fileStream) as object[];
					yield return new Record {Values = temp};
				}
			}
		}
	}
}
