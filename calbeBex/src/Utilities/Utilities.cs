/*
 * Enums naming processor architectures and Windows versions, each with an Unknown member.
 */
namespace calbeBex.Utilities
{
	public enum OSArch
	{
		Unknown,
		I386,
		Amd64
	}

	public enum WindowsVersion
	{
		Windows2000 = 50,
		/// <summary>
		/// Implicitly 51, one above Windows2000.
		/// </summary>
		WindowsXP,
		WindowsServer2003 = 52,
		WindowsVista = 60,
		Windows7 = 61,
		Windows8 = 62,
		Windows8point1 = 63,
		Unknown = int.MinValue
	}
}
