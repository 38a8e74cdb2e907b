/*
 * Records a level's stored progress status keyed by LevelId; the repository writes lists of these
 * rows to JSON.
 */
using System.IO.IsolatedStorage;
using System.Xml.Serialization;
using PicrossLib.DataAccess.Database;

namespace Picross.Libwp8.Resources.LevelIO.Volatile
{
    public class UserProgressRow 
    {
	    public string LevelId { get; set; }

	    public LevelProgress LevelProgress { get; set; }
    }
}
