/*
 * Wraps a System.IO.Compression ZipArchive behind Open, ReadCentralDir, ExtractFile and Close.
 * Open must come first, since it sets the archive that the other methods use. ReadCentralDir pairs
 * each archive entry with its full name, and ExtractFile writes one of those entries to disk.
 * Close disposes the archive, so entries must be extracted before it is called.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace Meldarel.Lib
{
    /// <summary>
    /// Reading of a zip file in the ZipStorer form that Descompactar uses, over
    /// System.IO.Compression.
    /// </summary>
    public class ZipStorer
    {
        public struct ZipFileEntry
        {
            public string FilenameInZip;
            internal ZipArchiveEntry Entrada;
        }

        private ZipArchive arquivo;

        public static ZipStorer Open(string _filename, FileAccess _access)
        {
            ZipStorer zip = new ZipStorer();
            // Any access other than Read, such as Write, opens the archive in Update mode.
            zip.arquivo = ZipFile.Open(_filename, _access == FileAccess.Read ? ZipArchiveMode.Read : ZipArchiveMode.Update);
            return zip;
        }

        public List<ZipFileEntry> ReadCentralDir()
        {
            List<ZipFileEntry> entradas = new List<ZipFileEntry>();
            foreach (ZipArchiveEntry entrada in arquivo.Entries)
                entradas.Add(new ZipFileEntry { FilenameInZip = entrada.FullName, Entrada = entrada });
            return entradas;
        }

        /// <summary>
        /// A folder entry (name ending in "/") creates the folder.
        /// </summary>
        public bool ExtractFile(ZipFileEntry _zfe, string _filename)
        {
            // An entry such as "docs/" has no data to extract.
            if (_zfe.FilenameInZip.EndsWith("/"))
            {
                Directory.CreateDirectory(_filename);
                return true;
            }

            // ExtractToFile does not create folders, so the parent is made first. For a bare name
            // like "a.txt" there is no parent, so this step is skipped.
            string pasta = Path.GetDirectoryName(_filename);
            if (!string.IsNullOrEmpty(pasta))
                Directory.CreateDirectory(pasta);
            // The true argument overwrites any existing file.
            _zfe.Entrada.ExtractToFile(_filename, true);
            // Failures surface as exceptions, never as false.
            return true;
        }

        public void Close()
        {
            arquivo.Dispose();
        }
    }
}
