/// <summary>
/// Configuração (uma linha) da mala automática por e-mail e SMS antes do vencimento das parcelas, na tabela mala_vencparcelas.
/// </summary>
public class CMalaAutomaticaVencParcelas : CMalaAutomaticaRenovacao
{
    public CMalaAutomaticaVencParcelas()
        : base("mala_vencparcelas", "Cliente #Nome Fantasia da Corretora#, a parcela da apolice #numero da apolice# vence dia #DD/MM#. Evite o cancelamento do seguro.")
    {
    }
}
