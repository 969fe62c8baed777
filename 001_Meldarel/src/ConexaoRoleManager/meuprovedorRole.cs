/*
 * Role provider that keeps SqlRoleProvider's behavior but replaces its connection with the
 * configured meuprovedorRole string. It writes that string into the base class's private field
 * through reflection.
 */
using System.Web;
using System.Reflection;

/// <summary>
/// Descrição resumida de meuprovedor
/// </summary>
namespace ConexaoRoleManager{
    public class meuprovedorRole : System.Web.Security.SqlRoleProvider
    {
        public override void Initialize(string name, System.Collections.Specialized.NameValueCollection config)
        {
         
            // Base setup runs first, so the value written afterward is the one the provider uses.
            base.Initialize(name, config);
            string conexao = System.Configuration.ConfigurationManager.ConnectionStrings["meuprovedorRole"].ConnectionString;
            // When this field is absent, the other field below must exist; otherwise GetField
            // returns null and the SetValue call throws.
            FieldInfo conexaoObj = this.GetType().BaseType.GetField("_sqlConnectionString", BindingFlags.NonPublic | BindingFlags.Instance);
            if (conexaoObj != null)
                conexaoObj.SetValue(this, conexao);
            else // Mono's SqlRoleProvider keeps the settings of its connection string instead
                this.GetType().BaseType.GetField("connectionString", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(this, new System.Configuration.ConnectionStringSettings(name, conexao, "System.Data.SqlClient"));
        }
    }
}
