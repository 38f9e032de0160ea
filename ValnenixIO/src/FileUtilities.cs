/*
 * Builds complete file paths that fit a 259-character limit, and can make them unique by adding a
 * "(n)" counter to the base name and checking the disk with File.Exists until a free name is
 * found. The static constructor fills two character lists once, which the name-check and replace
 * methods read. The file-existence, delete and read-access helpers catch exceptions, log them at
 * Error level and report false or do nothing instead of throwing. ValidPathResult holds the
 * outcomes returned by DirectoryUtilities.IsValidPath.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

using Valnenix.Diagnostics;
        
namespace Valnenix.IO
{
#region FileUtilities

public class FileUtilities
{

	/// <summary>
	/// Filled once from Path.GetInvalidFileNameChars; read by IsValidFileNameChar and
	/// ReplaceInvalidCharacters.
	/// </summary>
	private static List<Char> _invalidCharacters;

	private static List<Char> _invalidCharactersExcludingPathSeperator;

    static FileUtilities()
    {
        _invalidCharacters = new List<Char>();
        _invalidCharacters.AddRange(Path.GetInvalidFileNameChars());

        _invalidCharactersExcludingPathSeperator = new List<Char>();
        _invalidCharactersExcludingPathSeperator.AddRange(Path.GetInvalidFileNameChars());
        // Dropping the directory separator lets ReplaceInvalidCharactersExceptPathSeperator clean
        // a relative path such as "a\b" without flattening its folders.
        _invalidCharactersExcludingPathSeperator.Remove(Path.DirectorySeparatorChar);
    }

	public static Boolean IsValidFileNameChar(Char c)
	{
		return ! _invalidCharacters.Contains(c);
	}

	/// <summary>
	/// Splits filename at its last '.' into base name and extension, trims the base to fit the
	/// length limit, then adds a counter if asked; returns String.Empty when the directory is too
	/// long or Path.Combine rejects the name.
	/// </summary>
	public static String CreateCompleteFileName(String directory, String filename, 
		Boolean createUnique, Nullable<Int32> startIndex, 
		out Nullable<Int32> indexUsed)
	{
		String MethodName = "FileUtilities.CreateCompleteFileName";
        Logger.MethodStart(MethodName, new Object[] { directory, filename, createUnique });		
		
		indexUsed = null;
		
		if (directory == null)
		{
			throw new ArgumentNullException("directory");
		}
		
		if (filename == null)
		{
			throw new ArgumentNullException("filename");
		}

		// Adding the backslash first makes the length check below count the separator, and
		// Path.Combine then adds no second one.
		if (! directory.EndsWith("\\"))
		{
			directory += "\\";
		}

		//give a safety buffer
		if (directory.Length > (247 - 3))
		{
			return String.Empty;
		}
		
		String completeFileName = String.Empty;

        try
        {
            // Path.Combine throws ArgumentException for invalid path characters; that case is
            // logged and returned as String.Empty, so callers must check for an empty result.
            completeFileName = Path.Combine(directory, filename);
        }
        catch (ArgumentException argEx)
        {
            Logger.Write(MethodName + ": " + argEx.Message);
            return String.Empty;
        }

		// if the name is too long then remove chars until the name fits
		String extension = String.Empty;
		String baseName = filename;
		// "a.b.txt" gives base "a.b" and extension ".txt"; a name with no dot keeps the whole name
		// as its base and an empty extension.
		Int32 index = filename.LastIndexOf('.');
		
		if (index != -1)
		{
			extension = filename.Substring(index);
			baseName = filename.Remove(index);
		}
		
		// Example: a 100-character directory and a 170-character "….txt" name give 270 characters;
		// 11 are past the limit, so the base drops from 166 to 155 and the path is exactly 259.
		Int32 charactersPastBuffer = completeFileName.Length - 259;
		if (charactersPastBuffer > 0)
		{
			baseName = baseName.Remove(baseName.Length - charactersPastBuffer);
			completeFileName = Path.Combine(directory, baseName + extension);
		}
		
		if (createUnique)
		{
			// Numbering starts when the name is already taken, or whenever the caller passes
			// startIndex, even if the plain name is free.
			if (File.Exists(completeFileName) || startIndex != null)
			{
				// allow for 3 extra chars: two parens and one number, e.g. '(9)'
				charactersPastBuffer = (completeFileName.Length + 3) - 259;
				// Trims the base again so a one-digit counter in parentheses still fits within 259
				// characters.
				if (charactersPastBuffer > 0)
				{
					baseName = baseName.Remove(baseName.Length - charactersPastBuffer);
				}
				
				Int32 counter = 1;
                if (startIndex != null)
                {
                    counter = (Int32)startIndex;
                }

				String newFilename = String.Format("{0}({1}){2}", baseName, counter, extension);

				completeFileName = Path.Combine(directory, newFilename);

				// Counts upward until no file has the name. When the counter gains a digit, one
				// base character is dropped so the length stays the same, e.g. "report(9).txt"
				// becomes "repor(10).txt".
				while (File.Exists(completeFileName))
				{
					Int32 oldFilenameLength = newFilename.Length;

					counter++;
					newFilename = String.Format("{0}({1}){2}", baseName, counter, extension);
					if (newFilename.Length > oldFilenameLength)
					{
						baseName = baseName.Remove(baseName.Length - 1);
						newFilename = String.Format("{0}({1}){2}", baseName, counter, extension);
					}
						
					completeFileName = Path.Combine(directory, newFilename);
				}
				
				// Reports the counter in the returned name; it stays null when no counter was
				// added.
				indexUsed = counter;
			}
		}

		Logger.MethodEnd(MethodName, completeFileName);
		
		return completeFileName;		
	}
	
	/// <summary>
	/// Same trimming and numbering as the other overload, but the base name and extension are given
	/// separately, so a dot inside baseName is never taken as the extension.
	/// </summary>
	public static String CreateCompleteFileName(String directory, String baseName, String extension,
		Boolean createUnique, Nullable<Int32> startIndex, out Nullable<Int32> indexUsed)
	{
		String MethodName = "FileUtilities.CreateCompleteFileName";
        Logger.MethodStart(MethodName, new Object[] { directory, baseName, extension, createUnique });			
		
		indexUsed = null;

		if (directory == null)
		{
			throw new ArgumentNullException("directory");
		}
		
		if (baseName == null)
		{
			throw new ArgumentNullException("baseName");
		}	
	
		if (extension == null)
		{
			throw new ArgumentNullException("extension");
		}
	
		if (! directory.EndsWith("\\"))
		{
			directory += "\\";
		}

		//give a safety buffer
		if (directory.Length > (247 - 3))
		{
			return String.Empty;
		}
		
		// "txt" becomes ".txt", so both ways of passing the extension give the same file name.
		if (! extension.StartsWith("."))
		{
			extension = extension.Insert(0, ".");
		}

		String completeFileName = String.Empty;

        try
        {
            completeFileName = Path.Combine(directory, baseName + extension);
        }
        catch (ArgumentException argEx)
        {
            Logger.Write(MethodName + ": " + argEx.Message);
            return String.Empty;
        }
		
		// Trimming and numbering change this copy, so the baseName parameter still holds the
		// caller's value.
		String _baseName = baseName;
		
		// if the name is too long then remove chars until the name fits
		Int32 charactersPastBuffer = completeFileName.Length - 259;
		if (charactersPastBuffer > 0)
		{
			_baseName = _baseName.Remove(_baseName.Length - charactersPastBuffer);
			completeFileName = Path.Combine(directory, _baseName + extension);
		}
		
		if (createUnique)
		{
			if (File.Exists(completeFileName) || startIndex != null)
			{
				// allow for 3 extra chars: two parens and one number, e.g. '(9)'
				charactersPastBuffer = (completeFileName.Length + 3) - 259;
				if (charactersPastBuffer > 0)
				{
					_baseName = _baseName.Remove(_baseName.Length - charactersPastBuffer);
				}
				
				Int32 counter = 1;
				
				if (startIndex != null)
				{
					counter = (int)startIndex;
				}
				
				String newFilename = String.Format("{0}({1}){2}", _baseName, counter, extension);

				completeFileName = Path.Combine(directory, newFilename);

				while (File.Exists(completeFileName))
				{
					Int32 oldFilenameLength = newFilename.Length;
					
					counter++;
					newFilename = String.Format("{0}({1}){2}", _baseName, counter, extension);
					if (newFilename.Length > oldFilenameLength)
					{
						_baseName = _baseName.Remove(_baseName.Length - 1);
						newFilename = String.Format("{0}({1}){2}", _baseName, counter, extension);
					}
					
					completeFileName = Path.Combine(directory, newFilename);
				}
			
				indexUsed = counter;
			}
		}

        Logger.MethodEnd(MethodName, completeFileName);
		
		return completeFileName;		
	}
        
    /// <summary>
    /// Test to see if a file exists
    /// </summary>
    public static Boolean FileExists(String file)
    {
		String MethodName = "FileUtilities.FileExists";
        Logger.MethodStart(MethodName, new Object[] { file });

		Boolean fileExists = false;
		
		try
		{
			// Any exception here is logged and reported as false, so false also covers paths that
			// could not be checked.
			fileExists = File.Exists(file);
		}
        catch (Exception e)
        {
            fileExists = false;
            Logger.Write(String.Format("{0}: Exception - {1}", MethodName, e.Message), TraceLevel.Error);
        }
        finally
		{
            Logger.MethodEnd(MethodName);
        }

		return fileExists;
	}

    /// <summary>
    /// Delete a file
    /// </summary>
    public static void DeleteFile(String file)
    {
		String MethodName = "FileUtilities.DeleteFile";
        Logger.MethodStart(MethodName, new Object[] { file });

		try
		{
			// Failures are logged and swallowed, so a caller that needs the file gone must check
			// with FileExists afterward.
			File.Delete(file);
		}
        catch (Exception e)
        {
            Logger.Write(String.Format("{0}: Exception - {1}", MethodName, e.Message), TraceLevel.Error);
        }
        finally
		{
            Logger.MethodEnd(MethodName);
        }		
	}
			
	public static String ReplaceInvalidCharacters(String fileName, Char c)
	{
		String MethodName = "FileUtilities.ReplaceInvalidCharacters";
        Logger.MethodStart(MethodName, new Object[] { fileName });		

		if (fileName == null)
		{
			Logger.MethodEnd(MethodName);
			throw new ArgumentNullException("fileName");
		}
		
		// Each invalid file-name character, the directory separator included, is replaced one by
		// one with c.
		foreach(Char invalidCharacter in _invalidCharacters)
		{
			fileName = fileName.Replace(invalidCharacter, c);
		}
		
        Logger.MethodEnd(MethodName);
		
		return fileName;
	}
	
	public static String ReplaceInvalidCharactersExceptPathSeperator(String fileName, Char c)
	{
		String MethodName = "FileUtilities.ReplaceInvalidCharactersExceptPathSeperator";
        Logger.MethodStart(MethodName, new Object[] { fileName });		

		if (fileName == null)
		{
			Logger.MethodEnd(MethodName);
			throw new ArgumentNullException("fileName");
		}

		foreach (Char invalidCharacter in _invalidCharactersExcludingPathSeperator)
		{
			fileName = fileName.Replace(invalidCharacter, c);
		}

		Logger.MethodEnd(MethodName);

		return fileName;
	}

	public static Boolean HasReadAccess(String file)
	{
		String MethodName = "FileUtilities.HasReadAccess";
        Logger.MethodStart(MethodName, new Object[] { file });		
		
		Boolean hasAccess = false;

		try
		{
			// FileShare.ReadWrite lets the open succeed while another process has the file open
			// for reading or writing; true means only that this open worked.
			using (FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
			{
				hasAccess = true;
				fs.Close();
			}
		}
        catch (Exception e)
        {
            hasAccess = false;
            Logger.Write(String.Format("{0}: Exception - {1}", MethodName, e.Message), TraceLevel.Error);
        }
        finally
		{
            Logger.MethodEnd(MethodName);
        }
		
        return hasAccess;
	}
}

/// <summary>
/// Numbering starts at 1, so default(ValidPathResult), which is 0, matches no named result.
/// </summary>
public enum ValidPathResult
{
	Success = 1,
	PathDoesNotExist = 2,
	UnauthorizedAccess = 3,
	InvalidPathFormat = 4
}

#endregion FileUtilities

}
