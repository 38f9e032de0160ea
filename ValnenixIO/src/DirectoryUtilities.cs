using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Principal;
using System.Security.AccessControl;

using Valnenix.Diagnostics;

namespace Valnenix.IO
{
#region DirectoryUtilities

/// <summary>
/// Static helpers that check and create folder paths. Every public entry logs its start and its
/// end.
/// </summary>
public class DirectoryUtilities
{

	private static List<Char> invalidCharacters;

	static DirectoryUtilities()
	{
		invalidCharacters = new List<Char>();
        invalidCharacters.AddRange(Path.GetInvalidPathChars());
        // The wildcards are added to the set because a folder path must not hold them.
        invalidCharacters.Add('?');
		invalidCharacters.Add('*');
        // These control characters are taken back out of the invalid set, so a path that contains
        // them still passes ContainsInvalidCharacters.
        invalidCharacters.Remove('\b');
		invalidCharacters.Remove('\x16');
		invalidCharacters.Remove('\x03');
		invalidCharacters.Remove('\x18');
		invalidCharacters.Remove('\x1a');
	}

    public static Boolean IsValidPathFileChar(Char c)
    {
		return ! invalidCharacters.Contains(c);
    }

    public static Boolean ContainsInvalidCharacters(String path)
    {
		String MethodName = "DirectoryUtilities.ContainsInvalidCharacters";
        Logger.MethodStart(MethodName, new Object[] { path });

        if (path == null)
        {
            Logger.MethodEnd(MethodName);
            throw new ArgumentNullException("path");
        }

		foreach (Char c in path)
		{
			if (! IsValidPathFileChar(c))
			{
				Logger.MethodEnd(MethodName);
				return true;
			}
		}

		Logger.MethodEnd(MethodName);
		return false;
    }

	/**
		IsValidPath returns Success if the path provided is a valid path and 
		the caller has the requested access to it.  If the folder holds no 
		files the caller is assumed to have read access to it.
		
		Returns InvalidPathFormat if the path is not in a valid format.
		
		Returns PathDoesNotExist if the path or its root does not exist.
		
		Returns UnauthorizedAccess if the path cannot be accessed with 
			the specified FileAccess.
	 */
     public static ValidPathResult IsValidPath(String path, FileAccess access)
     {
		String MethodName = "DirectoryUtilities.IsValidPath";
        Logger.MethodStart(MethodName, new Object[] { path, access });

		// Null, empty and bad-character paths are all reported as a format problem rather than
		// thrown.
		if ((path == null) || (String.Empty == path) || 
			ContainsInvalidCharacters(path))
		{						
			Logger.MethodEnd(MethodName);
			return ValidPathResult.InvalidPathFormat;
		}

		try
		{
			String pathRoot = Path.GetPathRoot(path);

			// An empty or null root means a relative path, so the root check is skipped and only
			// the full path is tested.
			if (pathRoot != null && pathRoot.Length > 0 && 
				new DirectoryInfo(pathRoot).Exists == false)
			{
                Logger.MethodEnd(MethodName);
                return ValidPathResult.PathDoesNotExist;
			}
			else
			{
				if (new DirectoryInfo(path).Exists == false)
				{
                    Logger.MethodEnd(MethodName);
                    return ValidPathResult.PathDoesNotExist;
				}
			}
		}
		catch (ArgumentException)
		{
            Logger.MethodEnd(MethodName);
            return ValidPathResult.InvalidPathFormat;
		}
        catch (NotSupportedException)
        {
            Logger.MethodEnd(MethodName);
            return ValidPathResult.InvalidPathFormat;
        }
        catch (System.IO.PathTooLongException)
        {
            Logger.MethodEnd(MethodName);
            return ValidPathResult.InvalidPathFormat;
        }
        catch (System.UnauthorizedAccessException)
        {
            Logger.MethodEnd(MethodName);
            return ValidPathResult.UnauthorizedAccess;
        }
        catch (Exception)
        {
            Logger.MethodEnd(MethodName);
            return ValidPathResult.InvalidPathFormat;
        }

        // The access flags are tested only after the path is known to exist. Read and write are
        // checked separately, so ReadWrite must pass both.
        if ((access & FileAccess.Read) != 0 && ! ReadAccess(path))
        {
            Logger.MethodEnd(MethodName);
            return ValidPathResult.UnauthorizedAccess;
        }

        if ((access & FileAccess.Write) != 0 && ! WriteAccess(path))
        {
            Logger.MethodEnd(MethodName);
            return ValidPathResult.UnauthorizedAccess;
        }

		Logger.MethodEnd(MethodName);
		return ValidPathResult.Success;
     }

     public static DirectoryInfo CreateDirectory(String path)
     {
		String MethodName = "DirectoryUtilities.CreateDirectory";
        Logger.MethodStart(MethodName, new Object[] { path });

		if (path == null ) 
		{
			Logger.MethodEnd(MethodName);
			throw new ArgumentNullException();
		}

		if (String.Empty == path || ContainsInvalidCharacters(path))
		{
			Logger.MethodEnd(MethodName);
			throw new ArgumentException("path is empty or contains illegal characters");
		}
				
		DirectoryInfo directoryInfo = Directory.CreateDirectory(path);
		Logger.MethodEnd(MethodName);
		return directoryInfo;
     }
    private static Boolean ReadAccess(String path)
    {
        String MethodName = "DirectoryUtilities.ReadAccess";
        Logger.MethodStart(MethodName, new Object[] { path });

        try
        {
            // Only the files directly inside the folder are listed. A folder that cannot be listed
            // makes the catch return false.
            String[] files = Directory.GetFiles(path);

            //If there are no files to access assume read access
            if (files.Length == 0)
            {
                Logger.MethodEnd(MethodName);
                return true;
            }

            foreach (String entry in files)
            {
                FileAttributes fileAttributes = File.GetAttributes(entry);
                //This is a file and not a folder so test if it is a readable file
                if ((fileAttributes & FileAttributes.Directory) == 0 &&
                    (fileAttributes & FileAttributes.ReadOnly) == 0 &&
                    (fileAttributes & FileAttributes.Offline) == 0)
                {
                    using (FileStream stream = new FileStream(entry,
                        FileMode.Open, FileAccess.Read,
                        FileShare.Read | FileShare.Write | FileShare.Delete))
                    {
                        stream.Close();
                        // One successful open is enough to report read access. A failed open
                        // throws and gives false.
                        break;
                    }
                } 
            }

            Logger.MethodEnd(MethodName);
            return true;
        }
        catch
        {
            Logger.MethodEnd(MethodName);
            return false;
        }
    }
    /// <summary>
    /// Determins if you can write to a specified directory. 
    /// </summary>
    private static Boolean WriteAccess(String path)
    {
        String MethodName = "DirectoryUtilities.WriteAccess";
        Logger.MethodStart(MethodName, new Object[] { path });

        // The folder is checked against 247 characters before the random file name is added, so an
        // over-long folder throws here rather than being reported as false by the catch below.
        if (path.Length > 247)
        {
            Logger.MethodEnd(MethodName);
            throw new PathTooLongException(String.Format("The path '{0}' is too long.  It must be less than 248 characers.", path));
        }

        // The random name makes a clash with an existing file unlikely, because FileMode.Create
        // would overwrite a file of the same name.
        String temporaryFileName = Path.GetRandomFileName();

        try
        {
            //Create a test file using the new path.
            String newFilePath = System.IO.Path.Combine(path, temporaryFileName);

            if (newFilePath.Length > 259) {
                //Complete path plus tmp file extension is longer than max - cut out from the end.
                String extension = newFilePath.Substring(newFilePath.LastIndexOf('.'));
                // When the combined path passes 259 characters, the end of the random name is cut
                // so the extension is kept. For example, a 262-character path with a 4-character
                // extension keeps its first 255 characters and then the extension.
                newFilePath = newFilePath.Remove(259 - extension.Length) + extension;
            }

            // Creating and disposing an empty stream is the test. Any failure, such as being
            // denied or a path too long, lands in the catch.
            using (FileStream stream = new FileStream(newFilePath, FileMode.Create, FileAccess.Write))
            {

            }

            //Now that we have successfully created and opened the new file we need to get rid of its remants
            if (File.Exists(newFilePath))
            {
                File.Delete(newFilePath);
            }

            Logger.MethodEnd(MethodName);
            return true;
        }
        catch
        {
            Logger.MethodEnd(MethodName);
            return false;
        }
    }
}

#endregion DirectoryUtilities

}
