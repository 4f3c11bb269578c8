using System;

namespace Wordinator
{
    /// <summary>
    /// a file and its last-write time (backup file lists)
    /// </summary>
    public class classFileCreateInfo
    {
        public string Path = "";
        public DateTime dt;

        public classFileCreateInfo(string Path, DateTime dt)
        {
            this.Path = Path;
            this.dt = dt;
        }
    }
}
