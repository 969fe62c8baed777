namespace Meldarel.Lib
{
    /// <summary>
    /// cTelveTro.Cript chamado sobre o próprio texto.
    /// </summary>
    public static class CExtensoesString
    {
        public static string Cript(this string Texto, bool PCript = true, int Cod = 100)
        {
            return cTelveTro.Cript(Texto, PCript, Cod);
        }
    }
}
