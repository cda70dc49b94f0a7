/*
 * Declares how calibrator drivers are loaded as BxCommonInterface IDriver objects, either one from
 * a file path or a sequence from a directory.
 */
using System.Collections.Generic;
using BxCommonInterface;

namespace Vellelia.CWSI.Client.CommonInterface
{
	#region Interface: ICommonInterfaceDriverLoader
	/// <summary>
    /// Loads the calibrator drivers (BxDriver*.dll).
    /// </summary>
	public interface ICommonInterfaceDriverLoader
	{
        IDriver LoadFromPath(string path);
        IEnumerable<IDriver> LoadFromDirectory(string directory);
    }
	#endregion
}
