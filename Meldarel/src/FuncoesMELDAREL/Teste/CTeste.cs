/*
 * Empty class with only a parameterless constructor and no data.
 */
namespace FuncoesMELDAREL.Teste
{
  class CTeste
  {
    public CTeste() 
    { 
    
    }
  }
}
