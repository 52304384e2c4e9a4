using System;
using System.Linq;
using galtemex.MellaToserial;

namespace Internet_Update.Example
{
    /// <summary>
    /// The host program's part: it checks the component files, then updates every product to its last version.
    /// Started with the argument "custom", it lets the user pick the updates.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            Download.Start();
            UpdateToLastVersion.start(Enum.GetValues(typeof(ENSource)).Cast<ENSource>().ToList(), args.Contains("custom"));
        }
    }
}
