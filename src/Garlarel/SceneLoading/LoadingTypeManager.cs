using System.IO;
using Garlarel.Network;
using UnityEngine;

namespace Garlarel.SceneLoading
{
	/// <summary>
	/// Reads the command line at start. With one argument, the scene loads only if it is a .jscene
	/// file and both it and the folder of the same name exist.
	/// </summary>
	public class LoadingTypeManager : MonoBehaviour
	{
		[SerializeField] private TCPCommandHandler _commandHandler;

		private void Start()
		{
			string[] args = System.Environment.GetCommandLineArgs();

			if (args.Length == 2)
			{
				// The folder name is the path with its extension stripped; for example a/b.jscene
				// gives a/b.
				string folder = Path.ChangeExtension(args[1], null);

				if (Path.GetExtension(args[1]).ToLower() == ".jscene" && 
					Directory.Exists(folder) && 
					File.Exists(args[1]))
				{
					_commandHandler.LoadScene(args[1], folder);
				}
			}

			// With two arguments they are passed on unchecked as scene path and folder.
			if (args.Length == 3)
			{
				_commandHandler.LoadScene(args[1], args[2]);
			}
		}
	}
}
