using System;
using System.Linq;
using System.Text;

namespace Meldarel.lgpd
{
  public class CLGPD
  {
    /// <summary>
    /// Substitui no email parte das letras por asteriscos
    /// </summary>
    /// <param name="email">Email a ser tranformado</param>
    /// <returns>String contendo o email modificado</returns>
    public static string escondeParteEmail(string email)
    {
      // A null email throws here.
      email = email.Trim();

      int arroba = email.IndexOf("@");
      // Math.Round rounds halves to even: arroba 5 gives meio 2, and arroba 7 gives 4.
      int meio = Convert.ToInt32(Math.Round(arroba / 2.0));
      int ponto = email.LastIndexOf(".com");

      if (ponto == -1)
      {
        ponto = email.LastIndexOf(".br");
      }
      int ultimoTerco = Convert.ToInt32(Math.Round(ponto - (((ponto - arroba) * 0.5) - 1.0)));

      if ((arroba != -1) && (ponto != -1))
      {
        StringBuilder novoEmail = new StringBuilder(email);

        for (int i = (arroba - 1); ((arroba - i) <= meio) && i >= 0; i--)
        {
          novoEmail[i] = '*';
        }

        for (int i = ultimoTerco; i < email.Length; i++)
        {
          novoEmail[i] = '*';
        }

        email = novoEmail.ToString();
        return email;
      }
      return null;
    }

    /// <summary>
    /// Substitui no nome parte das letras por asteriscos
    /// </summary>
    /// <param name="nome">Nome a ser tranformado</param>
    /// <returns>String contendo o nome modificado</returns>
    public static string escondeParteNome(string nome)
    {
      nome = nome.Trim();
      StringBuilder novoEmail = new StringBuilder(nome);
      // Counts characters that are not digits, spaces, parentheses or hyphens.
      int contagemCaracteres = nome.Count(c => !ehNumero(c + "") && c != ' ' && c != '(' && c != ')' && c != '-' && c != '(');
      int metade = Convert.ToInt32(Math.Round(contagemCaracteres * 0.5));
      int contador = 0;
      // Masks half of them, starting from the end: Ana Lima gives Ana ****.
      for (int i = (nome.Length - 1); contador < metade && i >= 0; i--)
      {
        if (!(nome[i] != ' ' && !ehNumero(nome[i] + "") && nome[i] != '(' && nome[i] != ')' && nome[i] != '-'))
        {
          continue;
        }
        novoEmail[i] = '*';
        contador++;
      }

      nome = novoEmail.ToString();
      return nome;
    }

    /// <summary>
    /// Verifica se o parametro númerico é um inteiro
    /// </summary>
    /// <param name="numero">Númerico a ser verificado</param>
    /// <returns>true se for Inteiro, false se for caractere</returns>
    private static bool ehNumero(string numero)
    {
      int conversao;
      bool sucesso = int.TryParse(numero + "", out conversao);
      if (sucesso)
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Substitui no número de telefone parte das letras por asteriscos
    /// </summary>
    /// <param name="numero">Número de telefone a ser tranformado</param>
    /// <returns>String contendo o número de telefone modificado</returns>
    public static string escondeParteNumeroTelefone(string numero)
    {
      // An all-digit number passes through unchanged.
      numero = escondeParteNome(numero); //Se o telefone possuir letras, a função anterior será executada

      StringBuilder novoEmail = new StringBuilder(numero);
      int sequencial = 0; //contador para indicar em quantos caracteres já foram substituidos para asteriscos
      int metade;
      int temEspaco = numero.Count(n => n == ' ');

      if (temEspaco > 0)
      {
        metade = 4;
      }
      else
      {
        int contagemNumeros = numero.Count(n => ehNumero(n + ""));
        metade = Convert.ToInt32(Math.Round(contagemNumeros * 0.5));
      }

      // Without spaces, half the digits are masked: 11987654321 gives ******54321. With spaces,
      // the loop stops once 4 digits are masked since the last space: 11 98765 4321 gives ** ****5
      // 4321.
      for (int i = 0; (sequencial < metade && i < numero.Length); i++)
      {
        if (ehNumero(numero[i] + ""))
        {
          novoEmail[i] = '*';
          sequencial++;
        }

        if (novoEmail[i] == ' ')
        {
          sequencial = 0;
        }
      }

      numero = novoEmail.ToString();
      return numero;
    }
  }
}
