/*
 * Holds the page number and page size of a paged Tokio query; montarBody_inadimplencia writes the
 * same two keys into a raw string body instead.
 */
namespace Meldarel.JSON
{
  public class CJSON_Tokio_Request
  {
    private int pag;
    private int itpag;

    public int pagina
    {
      get => this.pag;
      set => this.pag = value;

    }
    public int itensPorPagina
    {
      get => this.itpag;
      set => this.itpag = value;
    }

    public CJSON_Tokio_Request(int pagina, int itensPorPagina)
    {
      this.pagina = pagina;
      this.itensPorPagina = itensPorPagina;
    }
  }
}
