/*
 * Two path helpers: Combine folds any number of segments with Path.Combine, and ExtractFolder
 * drops the last '/'-separated segment to leave its folder.
 */
using System.Text;
using System.IO;

/// <summary>
/// Class to help locate the asset and persistent data path with given subfolder.
/// </summary>
public static class PathTools
{
    /// <summary>
    /// Combine the givens paths.
    /// </summary>
    /// <returns>The combine.</returns>
    /// <param name="paths">Paths.</param>
    public static string Combine(params string[] paths)
    {
        // Null or zero segments give an empty string.
        if (paths == null || paths.Length == 0)
        {
            return string.Empty;
        }

        if (paths.Length == 1)
        {
            return paths[0];
        }
        else if (paths.Length == 2)
        {
            return Path.Combine(paths[0], paths[1]);
        }
        else
        {
            string tempCheckPath = string.Empty;
            // Path.Combine with an empty first part returns the second part unchanged, so a, b, c
            // becomes a/b/c with the platform separator.
            for (int i = 0; i < paths.Length; i++)
            {
                tempCheckPath = Path.Combine(tempCheckPath, paths[i]);
            }

            return tempCheckPath;
        }
    }

    public static string ExtractFolder(string path)
    {
        string[] split = path.Split('/');
        // A path with no '/' comes back whole.
        if(split.Length < 2)
        {
            return split[0];
        }
        else
        {
            StringBuilder folder = new StringBuilder();
            // Every segment except the last is kept, each with a trailing slash: 'a/b/c.txt' gives
            // 'a/b/'.
            for(int i = 0; i < split.Length - 1; i++)
            {
                folder.Append(split[i]).Append("/");
            }
            return folder.ToString();
        }
    }
}
