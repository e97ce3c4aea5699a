/*
 * Declares an empty entry point, so running it does nothing.
 */
namespace TALTALOR.Common.FTP
{
    class Program
    {
        static void Main(string[] args)
        {
        }

    }
}
