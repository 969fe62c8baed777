using System;
using System.IO;
using System.Text;

namespace Ini
{
    /// <summary>
    /// Reads values of an INI file ([section] lines, key=value lines, ';' comments). Section and
    /// key names ignore case; a missing file, section or key gives "".
    /// </summary>
    public class CIniFile
    {
        private string path;

        public CIniFile(string INIPath)
        {
            path = INIPath;
        }

        public string IniReadValue(string Section, string Key)
        {
            if (!File.Exists(path))
                return "";

            bool naSecao = false;
            foreach (string linhaArquivo in File.ReadAllLines(path, Encoding.Default))
            {
                string linha = linhaArquivo.Trim();

                if (linha.StartsWith("[") && linha.EndsWith("]"))
                {
                    naSecao = linha.Substring(1, linha.Length - 2).Trim().Equals(Section, StringComparison.OrdinalIgnoreCase);
                }
                else if (naSecao && !linha.StartsWith(";") && linha.IndexOf('=') > 0)
                {
                    if (linha.Substring(0, linha.IndexOf('=')).Trim().Equals(Key, StringComparison.OrdinalIgnoreCase))
                        return linha.Substring(linha.IndexOf('=') + 1).Trim();
                }
            }

            return "";
        }
    }
}
