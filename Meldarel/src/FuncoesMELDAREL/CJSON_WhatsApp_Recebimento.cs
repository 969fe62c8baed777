/*
 * Empty class with only a parameterless constructor and no data.
 */
namespace FuncoesMELDAREL
{
 class CJSON_WhatsApp_Recebimento
  {
    public CJSON_WhatsApp_Recebimento() 
    { 
    
    }
  }
}
