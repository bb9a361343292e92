/*
 * Reports whether the process has a package identity by calling the Win32
 * GetCurrentPackageFullName with a zero length and no buffer. IsMSIX is true for any result other
 * than 15700.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace SoldeNia.DataRouting.WinUI.Helpers;

public class RuntimeHelper
{
    public static bool IsMSIX
    {
        get
        {
            int length = 0;
            return GetCurrentPackageFullName(ref length, null) != 15700L;
        }
    }

    [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
    private static extern int GetCurrentPackageFullName(ref int packageFullNameLength,
        StringBuilder? packageFullName);
}
