using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Browsing
{
    /// <summary>
    /// As pastas e os arquivos de uma pasta do servidor que casam com a máscara, só os nomes.
    /// </summary>
    public class FileList
    {
        public FileList(string path, string pattern)
        {
            Directories = Directory.GetDirectories(path, pattern).Select(Path.GetFileName).ToArray();
            Files = Directory.GetFiles(path, pattern).Select(Path.GetFileName);
        }

        public string[] Directories { get; private set; }

        public IEnumerable<string> Files { get; private set; }
    }
}
