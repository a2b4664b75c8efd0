/*
 * Wraps the System.IO calls for reading, writing, appending, copying, moving and deleting files
 * and folders in one shared retry loop. Each attempt is logged through the optional logger (every
 * use is null-checked). A failed attempt is logged and followed by a sleep, and the final failure
 * is rethrown to the caller. The Try* methods that take an async flag check their arguments on the
 * calling thread, then either run the private worker directly or start a new thread for it. The
 * two public static tuning fields are read by every retry loop, so changing them changes all
 * operations.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using NUtility.Shared.Logging;

namespace NUtility.Shared
{
	/// <summary>
	/// This is basically a static class that contains some file handling code that hopefully
	/// will make file saving and loading more stable and less likely to crap out throughout 
	/// the duration of a game.
	/// </summary>
	public static class NFileHelper
	{
		#region Constants ################################################################################
		/// <summary>
		/// Number of attempts per operation, and mutable. The test `tries-- &gt;= 0` lets the body
		/// see tries = 4, 3, 2, 1, 0 for the value 5. The catch rethrows once tries reaches 0, so 5
		/// means five attempts with four sleeps between them. Both 0 and 1 give a single attempt,
		/// and a negative value skips the loop entirely.
		/// </summary>
		public static int MAX_IO_ATTEMPTS = 5;
		/// <summary>
		/// Pause in milliseconds after each failed attempt except the last; with the defaults, a
		/// persistent failure sleeps four times, about 532 ms in total, before the exception
		/// escapes.
		/// </summary>
		public static int WAIT_BETWEEN_FAIL_MS = 133;
		private const string TAG = "NFileHelper";
		#endregion //Constants

		#region Read_Files ###############################################################################
		public static string[] TryReadAllLines( IBraratorLogger logger, string filePath )
		{
			// Taken before the loop, so the elapsed time in the success message includes earlier
			// failed attempts and their sleeps.
			var startTime = Environment.TickCount;
			var tries = MAX_IO_ATTEMPTS;
			while( tries-- >= 0 )
			{
				try
				{
					// A missing file, or a null or empty path (File.Exists returns false for
					// these), returns null at once without logging or retrying; an existing but
					// empty file yields an empty array instead.
					if( !File.Exists(filePath) ) { return null; }
					if( logger != null ) { logger.I( TAG, "TryReadAllLines", "Read file: '"+filePath+"'" ); }
					var retVal = File.ReadAllLines(filePath);
					if( logger != null ) { logger.I( TAG, "TryReadAllLines", "Read file success: '"+filePath+"' ("+(Environment.TickCount-startTime)+" ms)" ); }
					return retVal;
				}
				catch( Exception ex )
				{
					if( logger != null ) { logger.E( TAG, "TryReadAllLines", ex, true ); }
					// The bare throw keeps the original exception and stack trace once the last
					// attempt has failed; earlier failures are only logged.
					if( tries <= 0 ) { throw; }
					Thread.Sleep(WAIT_BETWEEN_FAIL_MS);
				}
			}
			// Reached only when MAX_IO_ATTEMPTS is negative, because otherwise the last pass of
			// the loop either returns or rethrows.
			return null;
		}

		public static byte[] TryReadAllBytes( IBraratorLogger logger, string filePath )
		{
			var startTime = Environment.TickCount;
			var tries = MAX_IO_ATTEMPTS;
			while( tries-- >= 0 )
			{
				try
				{
					if( !File.Exists(filePath) ) { return null; }
					if( logger != null ) { logger.I( TAG, "TryReadAllBytes", "Read file: '"+filePath+"'" ); }
					// An empty file gives an empty array, a missing one null, as in
					// TryReadAllLines.
					var retVal = File.ReadAllBytes(filePath);
					if( logger != null ) { logger.I( TAG, "TryReadAllBytes", "Read file success: '"+filePath+"' ("+(Environment.TickCount-startTime)+" ms)" ); }
					return retVal;
				}
				catch( Exception ex )
				{
					if( logger != null ) { logger.E( TAG, "TryReadAllBytes", ex, true ); }
					if( tries <= 0 ) { throw; }
					Thread.Sleep(WAIT_BETWEEN_FAIL_MS);
				}
			}
			return null;
		}

		public static string TryReadAllText( IBraratorLogger logger, string filePath )
		{
			var startTime = Environment.TickCount;
			var tries = MAX_IO_ATTEMPTS;
			while( tries-- >= 0 )
			{
				try
				{
					if( !File.Exists(filePath) ) { return null; }
					if( logger != null ) { logger.I( TAG, "TryReadAllText", "Read file: '"+filePath+"'" ); }
					// File.ReadAllText honours a byte order mark and otherwise decodes as UTF-8.
					var retVal = File.ReadAllText(filePath);
					if( logger != null ) { logger.I( TAG, "TryReadAllText", "Read file success: '"+filePath+"' ("+(Environment.TickCount-startTime)+" ms)" ); }
					return retVal;
				}
				catch( Exception ex )
				{
					if( logger != null ) { logger.E( TAG, "TryReadAllText", ex, true ); }
					if( tries <= 0 ) { throw; }
					Thread.Sleep(WAIT_BETWEEN_FAIL_MS);
				}
			}
			return null;
		}
		#endregion //Read_Files

		#region Delete_Files #############################################################################
		public static void TryDeleteFile( IBraratorLogger logger, string filePath, bool async )
		{
			// Argument checks run on the caller's thread even in async mode, so a bad path throws
			// here rather than on the worker thread.
			if( string.IsNullOrEmpty(filePath) ) { throw new ArgumentNullException("filePath"); }

			if( async )
			{
				// The thread is started and never joined, so the call returns before the delete
				// finishes, and a final failure is rethrown on that thread, out of the caller's
				// reach.
				var thread = new Thread( () => DeleteFile(logger,filePath) );
				thread.Start();
			}
			else
			{
				DeleteFile(logger,filePath);
			}
		}

		public static void TryDeleteFolder( IBraratorLogger logger, string targetFolder, bool recursive, bool async )
		{
			if( string.IsNullOrEmpty(targetFolder) ) { throw new ArgumentNullException("targetFolder"); }

			if( async )
			{
				var thread = new Thread( () => DeleteFolder(logger,targetFolder,recursive) );
				thread.Start();
			}
			else
			{
				DeleteFolder(logger,targetFolder,recursive);
			}
		}

		private static void DeleteFile( IBraratorLogger logger, string filePath )
		{
			var startTime = Environment.TickCount;
			var tries = MAX_IO_ATTEMPTS;
			while( tries-- >= 0 )
			{
				try
				{
					// A file that does not exist counts as already deleted: the loop breaks
					// without logging anything.
					if( File.Exists(filePath) )
					{
						if( logger != null ) { logger.I( TAG, "DeleteFile", "Delete file: '"+filePath+"'" ); }
						File.Delete(filePath);
						if( logger != null ) { logger.I( TAG, "DeleteFile", "Delete file success: '"+filePath+"' ("+(Environment.TickCount-startTime)+" ms)" ); }
					}
					break; //Success
				}
				catch( Exception ex )
				{
					if( logger != null ) { logger.E( TAG, "DeleteFile", ex, true ); }
					if( tries <= 0 ) { throw; }
					Thread.Sleep(WAIT_BETWEEN_FAIL_MS);
				}
			}
		}

		private static void DeleteFolder( IBraratorLogger logger, string targetFolder, bool recursive )
		{
			var startTime = Environment.TickCount;
			// Existence is checked once, before the loop. A non-recursive delete of a folder that
			// still has content throws IOException on every attempt and is rethrown after the last
			// one.
			if( !Directory.Exists(targetFolder) ) { return; } //Nothing to do here
			var tries = MAX_IO_ATTEMPTS;
			while( tries-- >= 0 )
			{
				try
				{
					if( logger != null ) { logger.I( TAG, "DeleteFolder", "Delete folder: '"+targetFolder+"'" ); }
					Directory.Delete(targetFolder,recursive);
					if( logger != null ) { logger.I( TAG, "DeleteFolder", "Delete folder success: '"+targetFolder+"' ("+(Environment.TickCount-startTime)+" ms)" ); }
					break; //Success
				}
				catch( Exception ex )
				{
					if( logger != null ) { logger.E( TAG, "DeleteFolder", ex, true ); }
					if( tries <= 0 ) { throw; }
					Thread.Sleep(WAIT_BETWEEN_FAIL_MS);
				}
			}
		}

		/// <summary>
		/// Empties the folder but keeps the folder itself, deleting files first and then each
		/// subfolder with all its content; it always runs on the calling thread.
		/// </summary>
		public static void DeleteAllFiles( IBraratorLogger logger, string folder )
		{
			var startTime = Environment.TickCount;
			if( !Directory.Exists(folder) ) { return; } //Nothing to do here
			var tries = MAX_IO_ATTEMPTS;
			while( tries-- >= 0 )
			{
				try
				{
					if( logger != null ) { logger.I( TAG, "DeleteAllFiles", "Delete all files in folder: '"+folder+"'" ); }
					// The folder is listed afresh on every attempt, so a retry only sees what the
					// earlier attempt left behind.
					var dir = new DirectoryInfo(folder);
					foreach( var file in dir.GetFiles() ) { file.Delete(); }
					foreach( var subDir in dir.GetDirectories() ) { subDir.Delete(true); }
					if( logger != null ) { logger.I( TAG, "DeleteAllFiles", "Delete all files in folder success: '"+folder+"' ("+(Environment.TickCount-startTime)+" ms)" ); }
					break; //Success
				}
				catch( Exception ex )
				{
					if( logger != null ) { logger.E( TAG, "DeleteAllFiles", ex, true ); }
					if( tries <= 0 ) { throw; }
					Thread.Sleep(WAIT_BETWEEN_FAIL_MS);
				}
			}
		}

		public static void TryDeleteFilesOlderThan( IBraratorLogger logger, string folder, DateTime expireTimeUtc, string fileExtension )
		{
			if( !Directory.Exists(folder) ) { return; } //Nothing to do here
			var tries = MAX_IO_ATTEMPTS;
			while( tries-- >= 0 )
			{
				try
				{
					// Only files directly inside the folder are checked; subfolders are not
					// searched.
					foreach( var filePath in Directory.GetFiles(folder) )
					{
						var file = new FileInfo(filePath);
						// Age is judged by creation time. A file matches when it was created at or
						// before expireTimeUtc and its path ends with fileExtension, ignoring
						// case, so '.LOG' matches 'save.log'. Each match goes through DeleteFile
						// with its own retries. If that finally throws, this catch lists the
						// folder again, so one stuck file can be tried up to 5 × 5 times with the
						// defaults.
						if( file.CreationTimeUtc <= expireTimeUtc && filePath.EndsWith(fileExtension,true,CultureInfo.InvariantCulture) ) { DeleteFile(logger,filePath); }
					}
					break; //Success
				}
				catch( Exception ex )
				{
					if( logger != null ) { logger.E( TAG, "TryDeleteFilesOlderThan", ex, true ); }
					if( tries <= 0 ) { throw; }
					Thread.Sleep(WAIT_BETWEEN_FAIL_MS);
				}
			}
		}
		#endregion //Delete_Files

		#region Copy_Move_Folders ########################################################################
		public static void TryCopyFolder( IBraratorLogger logger, string sourceFolder, string targetFolder, bool deleteTargetFolder, bool recursive, bool overwrite, bool async )
		{
			if( string.IsNullOrEmpty(sourceFolder) ) { throw new ArgumentNullException("sourceFolder"); }
			if( string.IsNullOrEmpty(targetFolder) ) { throw new ArgumentNullException("targetFolder"); }

			if( async )
			{
				var thread = new Thread( () => CopyFolder(logger,sourceFolder,targetFolder,deleteTargetFolder,recursive,overwrite) );
				thread.Start();
			}
			else
			{
				CopyFolder(logger,sourceFolder,targetFolder,deleteTargetFolder,recursive,overwrite);
			}
		}

		public static void TryCopyFile( IBraratorLogger logger, string sourceFile, string targetFile, bool async )
		{
			if( string.IsNullOrEmpty(sourceFile) ) { throw new ArgumentNullException("sourceFile"); }
			if( string.IsNullOrEmpty(targetFile) ) { throw new ArgumentNullException("targetFile"); }

			if( async )
			{
				var thread = new Thread( () => CopyFile(logger,sourceFile,targetFile) );
				thread.Start();
			}
			else
			{
				CopyFile(logger,sourceFile,targetFile);
			}
		}

		public static void TryMoveFile( IBraratorLogger logger, string sourceFile, string targetFile, bool async )
		{
			if( string.IsNullOrEmpty(sourceFile) ) { throw new ArgumentNullException("sourceFile"); }
			if( string.IsNullOrEmpty(targetFile) ) { throw new ArgumentNullException("targetFile"); }

			if( async )
			{
				var thread = new Thread( () => MoveFile(logger,sourceFile,targetFile) );
				thread.Start();
			}
			else
			{
				MoveFile(logger,sourceFile,targetFile);
			}
		}

		private static void CopyFile( IBraratorLogger logger, string sourceFile, string targetFile )
		{
			var startTime = Environment.TickCount;
			var tries = MAX_IO_ATTEMPTS;
			while( tries-- >= 0 )
			{
				try
				{
					if( logger != null ) { logger.I( TAG, "CopyFile", "Copy file '"+sourceFile+"' to '"+targetFile+"'" ); }
					// Overwrite is fixed to true here, so an existing target file is replaced; the
					// folder copy uses its own overwrite parameter instead.
					File.Copy(sourceFile,targetFile,true);
					if( logger != null ) { logger.I( TAG, "CopyFile", "Copy file success: '"+targetFile+"' ("+(Environment.TickCount-startTime)+" ms)" ); }
					break; //Success
				}
				catch( Exception ex )
				{
					if( logger != null ) { logger.E( TAG, "CopyFile", ex, true ); }
					if( tries <= 0 ) { throw; }
					Thread.Sleep(WAIT_BETWEEN_FAIL_MS);
				}
			}
		}

		private static void MoveFile( IBraratorLogger logger, string sourceFile, string targetFile )
		{
			var startTime = Environment.TickCount;
			var tries = MAX_IO_ATTEMPTS;
			while( tries-- >= 0 )
			{
				try
				{
					if( logger != null ) { logger.I( TAG, "MoveFile", "Move file '"+sourceFile+"' to '"+targetFile+"'" ); }
					// File.Move fails when targetFile already exists, so in that case every
					// attempt fails and the exception is finally rethrown.
					File.Move(sourceFile,targetFile);
					if( logger != null ) { logger.I( TAG, "MoveFile", "Move file success: '"+targetFile+"' ("+(Environment.TickCount-startTime)+" ms)" ); }
					break; //Success
				}
				catch( Exception ex )
				{
					if( logger != null ) { logger.E( TAG, "MoveFile", ex, true ); }
					if( tries <= 0 ) { throw; }
					Thread.Sleep(WAIT_BETWEEN_FAIL_MS);
				}
			}
		}

		private static void CopyFolder( IBraratorLogger logger, string sourceFolder, string targetFolder, bool deleteTargetFolder, bool recursive, bool overwrite )
		{
			var startTime = Environment.TickCount;
			// A missing source throws straight away, with no retry and nothing logged.
			if( !Directory.Exists(sourceFolder) )
			{
				throw new DirectoryNotFoundException(sourceFolder);
			}

			var tries = MAX_IO_ATTEMPTS;
			while( tries-- >= 0 )
			{
				try
				{
					if( logger != null ) { logger.I( TAG, "CopyFolder", "Copy folder '"+sourceFolder+"' to '"+targetFolder+"'" ); }
					// Because the target is deleted inside the loop, each retry starts from an
					// empty target when deleteTargetFolder is set; without it, files written by a
					// failed attempt stay in place for the next one.
					if( deleteTargetFolder && Directory.Exists(targetFolder) ) { Directory.Delete(targetFolder,true); }
					// DirectoryCopy retries each file itself. A file that still fails throws out
					// to the catch below, which restarts the whole folder copy, so one file can be
					// tried up to 25 times with the defaults.
					DirectoryCopy(logger,sourceFolder,targetFolder,recursive,overwrite);
					if( logger != null ) { logger.I( TAG, "CopyFolder", "Copy folder success: '"+targetFolder+"' ("+(Environment.TickCount-startTime)+" ms)" ); }
					break; //Success
				}
				catch( Exception ex )
				{
					if( logger != null ) { logger.E( TAG, "CopyFolder", ex, true ); }
					if( tries <= 0 ) { throw; }
					Thread.Sleep(WAIT_BETWEEN_FAIL_MS);
				}
			}
		}

		private static void DirectoryCopy( IBraratorLogger logger, string sourceFolder, string targetFolder, bool recursive, bool overwrite )
		{
			var dir = new DirectoryInfo(sourceFolder);
			// Subfolders are listed before the target is created, so a target made directly inside
			// the source folder is not in this list and is not copied into itself.
			var dirs = dir.GetDirectories();
			if( !Directory.Exists(targetFolder) ) { Directory.CreateDirectory(targetFolder); }

			var files = dir.GetFiles();
			foreach( var file in files )
			{
				var tries = MAX_IO_ATTEMPTS;
				while( tries-- >= 0 )
				{
					try
					{
						// Files keep their names. With overwrite false, CopyTo throws when the
						// file already exists in the target, and that counts as a failed attempt.
						var tempPath = Path.Combine(targetFolder,file.Name);
						file.CopyTo(tempPath,overwrite);
						break; //Success
					}
					catch( Exception ex )
					{
						if( logger != null ) { logger.E( TAG, "DirectoryCopy", ex, true ); }
						if( tries <= 0 ) { throw; }
						Thread.Sleep(WAIT_BETWEEN_FAIL_MS);
					}
				}
			}

			// Without recursive, only the files at the top level of sourceFolder are copied.
			if( recursive )
			{
				foreach( var subdir in dirs )
				{
					var tempPath = Path.Combine(targetFolder,subdir.Name);
					// Passing true keeps the recursion going; this branch is reached only when
					// recursive was already true.
					DirectoryCopy(logger,subdir.FullName,tempPath,true,overwrite);
				}
			}
		}
		#endregion //Copy_Move_Folders

		#region Write_File ###############################################################################
		public static void TrySaveFile( IBraratorLogger logger, string filePath, byte[] data, bool runAsync )
		{
			if( string.IsNullOrEmpty(filePath) ) { throw new ArgumentNullException("filePath"); }
			if( data == null ) { throw new ArgumentNullException("data"); }

			if( runAsync )
			{
				// The lambda captures the caller's array itself, not a copy, so the bytes written
				// are whatever the array holds when the thread gets to them.
				var thread = new Thread( () => SaveBytes(logger,filePath,data) );
				thread.Start();
			}
			else
			{
				SaveBytes(logger,filePath,data);
			}
		}

		public static void TrySaveFile( IBraratorLogger logger, string filePath, string data, bool runAsync )
		{
			if( string.IsNullOrEmpty(filePath) ) { throw new ArgumentNullException("filePath"); }
			if( data == null ) { throw new ArgumentNullException("data"); }

			if( runAsync )
			{
				var thread = new Thread( () => SaveString(logger,filePath,data) );
				thread.Start();
			}
			else
			{
				SaveString(logger,filePath,data);
			}
		}

		/// <summary>
		/// Adds data to the end of the file instead of replacing it; File.AppendAllText creates the
		/// file when it does not exist.
		/// </summary>
		public static void TryAppendFile( IBraratorLogger logger, string filePath, string data, bool runAsync )
		{
			if( string.IsNullOrEmpty(filePath) ) { throw new ArgumentNullException("filePath"); }
			if( data == null ) { throw new ArgumentNullException("data"); }

			if( runAsync )
			{
				var thread = new Thread( () => AppendString(logger,filePath,data) );
				thread.Start();
			}
			else
			{
				AppendString(logger,filePath,data);
			}
		}

		public static void TrySaveFile( IBraratorLogger logger, string filePath, string[] lines, bool runAsync )
		{
			if( string.IsNullOrEmpty(filePath) ) { throw new ArgumentNullException("filePath"); }
			if( lines == null ) { throw new ArgumentNullException("lines"); }

			if( runAsync )
			{
				// As with the byte overload, the captured array is the caller's own and is read
				// only when the thread runs.
				var thread = new Thread( () => SaveLines(logger,filePath,lines) );
				thread.Start();
			}
			else
			{
				SaveLines(logger,filePath,lines);
			}
		}

		private static void SaveLines( IBraratorLogger logger, string filePath, string[] lines )
		{
			var startTime = Environment.TickCount;
			var tries = MAX_IO_ATTEMPTS;
			while( tries-- >= 0 )
			{
				try
				{
					if( logger != null ) { logger.I( TAG, "SaveLines", "Write lines: '"+filePath+"' ("+lines.Length+" lines)" ); }
					// File.WriteAllLines replaces any existing content and ends each line with a
					// newline, so an empty array leaves an empty file.
					File.WriteAllLines(filePath,lines);
					if( logger != null ) { logger.I( TAG, "SaveLines", "Write file success: '"+filePath+"' ("+(Environment.TickCount-startTime)+" ms)" ); }
					break; //Success
				}
				catch( Exception ex )
				{
					if( logger != null ) { logger.E( TAG, "SaveLines", ex, true ); }
					if( tries <= 0 ) { throw; }
					Thread.Sleep(WAIT_BETWEEN_FAIL_MS);
				}
			}
		}

		private static void SaveBytes( IBraratorLogger logger, string filePath, byte[] byteData )
		{
			var startTime = Environment.TickCount;
			var tries = MAX_IO_ATTEMPTS;
			while( tries-- >= 0 )
			{
				try
				{
					if( logger != null ) { logger.I( TAG, "SaveBytes", "Write bytes: '"+filePath+"' ("+byteData.Length+" bytes)" ); }
					File.WriteAllBytes(filePath,byteData);
					if( logger != null ) { logger.I( TAG, "SaveBytes", "Write file success: '"+filePath+"' ("+(Environment.TickCount-startTime)+" ms)" ); }
					break; //Success
				}
				catch( Exception ex )
				{
					if( logger != null ) { logger.E( TAG, "SaveBytes", ex, true ); }
					if( tries <= 0 ) { throw; }
					Thread.Sleep(WAIT_BETWEEN_FAIL_MS);
				}
			}
		}

		private static void SaveString( IBraratorLogger logger, string filePath, string strData )
		{
			var startTime = Environment.TickCount;
			var tries = MAX_IO_ATTEMPTS;
			while( tries-- >= 0 )
			{
				try
				{
					// Length counts characters, not the bytes written.
					if( logger != null ) { logger.I( TAG, "SaveString", "Write text: '"+filePath+"' ("+strData.Length+" length)" ); }
					File.WriteAllText(filePath,strData);
					if( logger != null ) { logger.I( TAG, "SaveString", "Write file success: '"+filePath+"' ("+(Environment.TickCount-startTime)+" ms)" ); }
					break; //Success
				}
				catch( Exception ex )
				{
					if( logger != null ) { logger.E( TAG, "SaveString", ex, true ); }
					if( tries <= 0 ) { throw; }
					Thread.Sleep(WAIT_BETWEEN_FAIL_MS);
				}
			}
		}

		private static void AppendString( IBraratorLogger logger, string filePath, string strData )
		{
			var startTime = Environment.TickCount;
			var tries = MAX_IO_ATTEMPTS;
			while( tries-- >= 0 )
			{
				try
				{
					if( logger != null ) { logger.I( TAG, "AppendString", "Write text: '"+filePath+"' ("+strData.Length+" length)" ); }
					File.AppendAllText(filePath,strData);
					if( logger != null ) { logger.I( TAG, "AppendString", "Write file success: '"+filePath+"' ("+(Environment.TickCount-startTime)+" ms)" ); }
					break; //Success
				}
				catch( Exception ex )
				{
					if( logger != null ) { logger.E( TAG, "AppendString", ex, true ); }
					if( tries <= 0 ) { throw; }
					Thread.Sleep(WAIT_BETWEEN_FAIL_MS);
				}
			}
		}
		#endregion //Write_File
	}
}
