/*
 * Describes the shape of a paged Tokio installment reply for JSON deserialization. The outer
 * object carries page counters and a list of policies, each policy holds a list of general-data
 * records, and each record holds its installments. The classes only store values: nothing is
 * computed or checked, so absent keys leave the defaults (null lists, zero numbers). A name-based
 * JSON serializer matches the public property names, not the private fields, so renaming a
 * property changes the key it expects.
 */
using System.Collections.Generic;

namespace FuncoesMELDAREL
{
  /// <summary>
  /// Declared without an access modifier, so the class is internal to its assembly, while the types
  /// it lists are public.
  /// </summary>
  class CJSON_Tokio_Parcela_Response
  {
    private string exc;
    /// <summary>
    /// The page counters are kept as the service sends them; nothing ties paginaAtual to
    /// totalPaginas, or totalItens to the length of the list.
    /// </summary>
    private int pagina;
    private int total;
    private int totalp;
    /// <summary>
    /// Stays null when the reply has no data array, so code that iterates it must check for null
    /// first.
    /// </summary>
    private List<Apolice_TokioParcelaResponse> result;

    public string systemException
    {
      get => this.exc;
      set => this.exc = value;
    }
    public int paginaAtual
    {
      get => this.pagina;
      set => this.pagina = value;
    }
    public int totalItens
    {
      get => this.total;
      set => this.total = value;
    }
    public int totalPaginas
    {
      get => this.totalp;
      set => this.totalp = value;
    }

    public List<Apolice_TokioParcelaResponse> data
    {
      get => this.result;
      set => this.result = value;
    }
  }

  /// <summary>
  /// Wraps one policy entry and holds only its list of general-data records.
  /// </summary>
  public class Apolice_TokioParcelaResponse
  {
    private List<IDadosGeraisParcelas_TokioParcelaResponse> dados;

    public List<IDadosGeraisParcelas_TokioParcelaResponse> IDadosGeraisParcelas
    {
      get => this.dados;
      set => this.dados = value;
    }

  }

  /// <summary>
  /// One general-data record of a policy, with dates held as long values and codes and documents
  /// held as strings.
  /// </summary>
  public class IDadosGeraisParcelas_TokioParcelaResponse
  {
    private string nApo;
    private string sApo;
    private string fPag;

    private string cpf_corretor;
    private long invig;
    private long dat;

    private string nSeg;
    private long nFin;
    private long efa;
    private int ramo;

    /// <summary>
    /// The installments of this record; null if the key is absent.
    /// </summary>
    private List<IParcelas_TokioParcelaResponse> parc;

    private string corretor;
    private long dAlt;
    private long efam;
    private long dRef;
    private string sPar;
    private string lot;

    private string nEnd;
    private int qprasc;
    private string ccor;
    /// <summary>
    /// dtTerminoVig is backed by this field (ivig), while dtInicioVig uses invig; the two names
    /// differ by one letter, so check which field a change touches.
    /// </summary>
    private long ivig;
    private string org;

    private string cpfseg;


    public string numApol
    {
      get => this.nApo;
      set => this.nApo = value;
    }
    public string situacaoApolice
    {
      get => this.sApo;
      set => this.sApo = value;
    }
    public string formaPagto
    {
      get => this.fPag;
      set => this.fPag = value;
    }
    public string CPFCNPJCorretor
    {
      get => this.cpf_corretor;
      set => this.cpf_corretor = value;
    }
    public long dtInicioVig
    {
      get => this.invig;
      set => this.invig = value;
    }
    public long data
    {
      get => this.dat;
      set => this.dat = value;
    }
    public string nmSegurado
    {
      get => this.nSeg;
      set => this.nSeg = value;
    }
    public long NUMFINANC
    {
      get => this.nFin;
      set => this.nFin = value;
    }
    public long IDEFACT
    {
      get => this.efa;
      set => this.efa = value;
    }
    public int ramoPrincipal
    {
      get => this.ramo;
      set => this.ramo = value;
    }

    public List<IParcelas_TokioParcelaResponse> IParcelas
    {
      get => this.parc;
      set => this.parc = value;
    }
    public string nmCorretor
    {
      get => this.corretor;
      set => this.corretor = value;
    }
    public long dtAlt
    {
      get => this.dAlt;
      set => this.dAlt = value;
    }
    public long IDEFACTMOVRMO
    {
      get => this.efam;
      set => this.efam = value;
    }
    public long dataReferencia
    {
      get => this.dRef;
      set => this.dRef = value;
    }
    public string situacaoParcela
    {
      get => this.sPar;
      set => this.sPar = value;
    }
    public string LOTE
    {
      get => this.lot;
      set => this.lot = value;
    }
    public string numEndosso
    {
      get => this.nEnd;
      set => this.nEnd = value;
    }
    public int qtdParc
    {
      get => this.qprasc;
      set => this.qprasc = value;
    }
    public string cdCorretor
    {
      get => this.ccor;
      set => this.ccor = value;
    }
    public long dtTerminoVig
    {
      get => this.ivig;
      set => this.ivig = value;
    }
    public string ORIGEM
    {
      get => this.org;
      set => this.org = value;
    }
    public string CNPJCPFSegurado
    {
      get => this.cpfseg;
      set => this.cpfseg = value;
    }

  }

  /// <summary>
  /// One installment, with its number, its due, receipt and accounting dates as long values, and
  /// its amounts as float.
  /// </summary>
  public class IParcelas_TokioParcelaResponse
  {
    private int nPa;
    private float cApol;
    private float ju;
    private float prcel;
    private float iof;
    private float jReceb;
    private long dt_Receb;
    private float valpc;
    private long dtv;
    private long dcont;

    public int numParc
    {
      get => this.nPa;
      set => this.nPa = value;
    }
    public float vlrCustoApol
    {
      get => this.cApol;
      set => this.cApol = value;
    }
    public float vlrJuros
    {
      get => this.ju;
      set => this.ju = value;
    }
    public float vlrParcelaReceb
    {
      get => this.prcel;
      set => this.prcel = value;
    }
    public float vlrIOF
    {
      get => this.iof;
      set => this.iof = value;
    }
    public float vlrJurosrReceb
    {
      get => this.jReceb;
      set => this.jReceb = value;
    }
    public long dtReceb
    {
      get => this.dt_Receb;
      set => this.dt_Receb = value;
    }
    public float vlrParc
    {
      get => this.valpc;
      set => this.valpc = value;
    }
    public long dtVenc
    {
      get => this.dtv;
      set => this.dtv = value;
    }
    public long dtContab
    {
      get => this.dcont;
      set => this.dcont = value;
    }
  }
}
