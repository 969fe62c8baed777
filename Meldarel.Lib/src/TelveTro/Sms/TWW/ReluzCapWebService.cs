namespace TelveTro.Sms.TWW {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.Web.Services.Protocols;
    using System.Data;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.3062.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="ReluzCap Web ServiceSoap", Namespace="https://www.twwwireless.com.br/reluzcap/wsreluzcap")]
    public class ReluzCapWebService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback EnviaSMSOperationCompleted;
        
        private System.Threading.SendOrPostCallback EnviaSMS2SNOperationCompleted;
        
        private System.Threading.SendOrPostCallback EnviaSMSQuebraOperationCompleted;
        
        private System.Threading.SendOrPostCallback EnviaSMSConcatenadoSemAcentoOperationCompleted;
        
        private System.Threading.SendOrPostCallback EnviaSMSConcatenadoComAcentoOperationCompleted;
        
        private System.Threading.SendOrPostCallback EnviaSMSAltOperationCompleted;
        
        private System.Threading.SendOrPostCallback EnviaSMSAgeOperationCompleted;
        
        private System.Threading.SendOrPostCallback EnviaSMSTemplateOperationCompleted;
        
        private System.Threading.SendOrPostCallback EnviaSMSAgeQuebraOperationCompleted;
        
        private System.Threading.SendOrPostCallback EnviaSMSDataSetOperationCompleted;
        
        private System.Threading.SendOrPostCallback EnviaSMSXMLOperationCompleted;
        
        private System.Threading.SendOrPostCallback EnviaSMSTIMOperationCompleted;
        
        private System.Threading.SendOrPostCallback StatusSMSOperationCompleted;
        
        private System.Threading.SendOrPostCallback StatusSMS2SNOperationCompleted;
        
        private System.Threading.SendOrPostCallback StatusSMSDataSetOperationCompleted;
        
        private System.Threading.SendOrPostCallback BuscaSMSOperationCompleted;
        
        private System.Threading.SendOrPostCallback BuscaSMSMOOperationCompleted;
        
        private System.Threading.SendOrPostCallback BuscaSMSAgendaOperationCompleted;
        
        private System.Threading.SendOrPostCallback BuscaSMSAgendaDataSetOperationCompleted;
        
        private System.Threading.SendOrPostCallback DelSMSAgendaOperationCompleted;
        
        private System.Threading.SendOrPostCallback AlteraSenhaOperationCompleted;
        
        private System.Threading.SendOrPostCallback VerBLOperationCompleted;
        
        private System.Threading.SendOrPostCallback InsBLOperationCompleted;
        
        private System.Threading.SendOrPostCallback VerCreditoOperationCompleted;
        
        private System.Threading.SendOrPostCallback VerValidadeOperationCompleted;
        
        private System.Threading.SendOrPostCallback EnviaSMSOTA8BitOperationCompleted;
        
        private System.Threading.SendOrPostCallback EnviaSMSESMDCSOperationCompleted;
        
        private System.Threading.SendOrPostCallback ResetaStatusLidoOperationCompleted;
        
        private System.Threading.SendOrPostCallback ResetaMOLidoOperationCompleted;
        
        private System.Threading.SendOrPostCallback StatusSMSNaoLidoOperationCompleted;
        
        private System.Threading.SendOrPostCallback BuscaSMSMONaoLidoOperationCompleted;

        private bool useDefaultCredentialsSetExplicitly;
        
        public ReluzCapWebService() {
            this.Url = global::TelveTro.Properties.Settings.Default.TelveTro_Sms_TWW_ReluzCap_x0020_Web_x0020_Service;
            if ((this.IsLocalFileSystemWebService(this.Url) == true)) {
                this.UseDefaultCredentials = true;
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else {
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        public new string Url {
            get {
                return base.Url;
            }
            set {
                if ((((this.IsLocalFileSystemWebService(base.Url) == true) 
                            && (this.useDefaultCredentialsSetExplicitly == false)) 
                            && (this.IsLocalFileSystemWebService(value) == false))) {
                    base.UseDefaultCredentials = false;
                }
                base.Url = value;
            }
        }
        
        public new bool UseDefaultCredentials {
            get {
                return base.UseDefaultCredentials;
            }
            set {
                base.UseDefaultCredentials = value;
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        public event EnviaSMSCompletedEventHandler EnviaSMSCompleted;
        
        public event EnviaSMS2SNCompletedEventHandler EnviaSMS2SNCompleted;
        
        public event EnviaSMSQuebraCompletedEventHandler EnviaSMSQuebraCompleted;
        
        public event EnviaSMSConcatenadoSemAcentoCompletedEventHandler EnviaSMSConcatenadoSemAcentoCompleted;
        
        public event EnviaSMSConcatenadoComAcentoCompletedEventHandler EnviaSMSConcatenadoComAcentoCompleted;
        
        public event EnviaSMSAltCompletedEventHandler EnviaSMSAltCompleted;
        
        public event EnviaSMSAgeCompletedEventHandler EnviaSMSAgeCompleted;
        
        public event EnviaSMSTemplateCompletedEventHandler EnviaSMSTemplateCompleted;
        
        public event EnviaSMSAgeQuebraCompletedEventHandler EnviaSMSAgeQuebraCompleted;
        
        public event EnviaSMSDataSetCompletedEventHandler EnviaSMSDataSetCompleted;
        
        public event EnviaSMSXMLCompletedEventHandler EnviaSMSXMLCompleted;
        
        public event EnviaSMSTIMCompletedEventHandler EnviaSMSTIMCompleted;
        
        public event StatusSMSCompletedEventHandler StatusSMSCompleted;
        
        public event StatusSMS2SNCompletedEventHandler StatusSMS2SNCompleted;
        
        public event StatusSMSDataSetCompletedEventHandler StatusSMSDataSetCompleted;
        
        public event BuscaSMSCompletedEventHandler BuscaSMSCompleted;
        
        public event BuscaSMSMOCompletedEventHandler BuscaSMSMOCompleted;
        
        public event BuscaSMSAgendaCompletedEventHandler BuscaSMSAgendaCompleted;
        
        public event BuscaSMSAgendaDataSetCompletedEventHandler BuscaSMSAgendaDataSetCompleted;
        
        public event DelSMSAgendaCompletedEventHandler DelSMSAgendaCompleted;
        
        public event AlteraSenhaCompletedEventHandler AlteraSenhaCompleted;
        
        public event VerBLCompletedEventHandler VerBLCompleted;
        
        public event InsBLCompletedEventHandler InsBLCompleted;
        
        public event VerCreditoCompletedEventHandler VerCreditoCompleted;
        
        public event VerValidadeCompletedEventHandler VerValidadeCompleted;
        
        public event EnviaSMSOTA8BitCompletedEventHandler EnviaSMSOTA8BitCompleted;
        
        public event EnviaSMSESMDCSCompletedEventHandler EnviaSMSESMDCSCompleted;
        
        public event ResetaStatusLidoCompletedEventHandler ResetaStatusLidoCompleted;
        
        public event ResetaMOLidoCompletedEventHandler ResetaMOLidoCompleted;
        
        public event StatusSMSNaoLidoCompletedEventHandler StatusSMSNaoLidoCompleted;
        
        public event BuscaSMSMONaoLidoCompletedEventHandler BuscaSMSMONaoLidoCompleted;
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://www.twwwireless.com.br/reluzcap/wsreluzcap/EnviaSMS", RequestNamespace="https://www.twwwireless.com.br/reluzcap/wsreluzcap", ResponseNamespace="https://www.twwwireless.com.br/reluzcap/wsreluzcap", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string EnviaSMS(string NumUsu, string Senha, string SeuNum, string Celular, string Mensagem) {
            object[] results = this.Invoke("EnviaSMS", new object[] {
                        NumUsu,
                        Senha,
                        SeuNum,
                        Celular,
                        Mensagem});
            return ((string)(results[0]));
        }
        
        public void EnviaSMSAsync(string NumUsu, string Senha, string SeuNum, string Celular, string Mensagem) {
            this.EnviaSMSAsync(NumUsu, Senha, SeuNum, Celular, Mensagem, null);
        }
        
        public void EnviaSMSAsync(string NumUsu, string Senha, string SeuNum, string Celular, string Mensagem, object userState) {
            if ((this.EnviaSMSOperationCompleted == null)) {
                this.EnviaSMSOperationCompleted = new System.Threading.SendOrPostCallback(this.OnEnviaSMSOperationCompleted);
            }
            this.InvokeAsync("EnviaSMS", new object[] {
                        NumUsu,
                        Senha,
                        SeuNum,
                        Celular,
                        Mensagem}, this.EnviaSMSOperationCompleted, userState);
        }
        
        private void OnEnviaSMSOperationCompleted(object arg) {
            if ((this.EnviaSMSCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.EnviaSMSCompleted(this, new EnviaSMSCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://www.twwwireless.com.br/reluzcap/wsreluzcap/EnviaSMS2SN", RequestNamespace="https://www.twwwireless.com.br/reluzcap/wsreluzcap", ResponseNamespace="https://www.twwwireless.com.br/reluzcap/wsreluzcap", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string EnviaSMS2SN(string NumUsu, string Senha, string SeuNum1, string SeuNum2, string Celular, string Mensagem, System.DateTime Agendamento) {
            object[] results = this.Invoke("EnviaSMS2SN", new object[] {
                        NumUsu,
                        Senha,
                        SeuNum1,
                        SeuNum2,
                        Celular,
                        Mensagem,
                        Agendamento});
            return ((string)(results[0]));
        }
        
        public void EnviaSMS2SNAsync(string NumUsu, string Senha, string SeuNum1, string SeuNum2, string Celular, string Mensagem, System.DateTime Agendamento) {
            this.EnviaSMS2SNAsync(NumUsu, Senha, SeuNum1, SeuNum2, Celular, Mensagem, Agendamento, null);
        }
        
        public void EnviaSMS2SNAsync(string NumUsu, string Senha, string SeuNum1, string SeuNum2, string Celular, string Mensagem, System.DateTime Agendamento, object userState) {
            if ((this.EnviaSMS2SNOperationCompleted == null)) {
                this.EnviaSMS2SNOperationCompleted = new System.Threading.SendOrPostCallback(this.OnEnviaSMS2SNOperationCompleted);
            }
            this.InvokeAsync("EnviaSMS2SN", new object[] {
                        NumUsu,
                        Senha,
                        SeuNum1,
                        SeuNum2,
                        Celular,
                        Mensagem,
                        Agendamento}, this.EnviaSMS2SNOperationCompleted, userState);
        }
        
        private void OnEnviaSMS2SNOperationCompleted(object arg) {
            if ((this.EnviaSMS2SNCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.EnviaSMS2SNCompleted(this, new EnviaSMS2SNCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://www.twwwireless.com.br/reluzcap/wsreluzcap/EnviaSMSQuebra", RequestNamespace="https://www.twwwireless.com.br/reluzcap/wsreluzcap", ResponseNamespace="https://www.twwwireless.com.br/reluzcap/wsreluzcap", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string EnviaSMSQuebra(string NumUsu, string Senha, string SeuNum, string Celular, string Mensagem) {
            object[] results = this.Invoke("EnviaSMSQuebra", new object[] {
                        NumUsu,
                        Senha,
                        SeuNum,
                        Celular,
                        Mensagem});
            return ((string)(results[0]));
        }
        
        public void EnviaSMSQuebraAsync(string NumUsu, string Senha, string SeuNum, string Celular, string Mensagem) {
            this.EnviaSMSQuebraAsync(NumUsu, Senha, SeuNum, Celular, Mensagem, null);
        }
        
        public void EnviaSMSQuebraAsync(string NumUsu, string Senha, string SeuNum, string Celular, string Mensagem, object userState) {
            if ((this.EnviaSMSQuebraOperationCompleted == null)) {
                this.EnviaSMSQuebraOperationCompleted = new System.Threading.SendOrPostCallback(this.OnEnviaSMSQuebraOperationCompleted);
            }
            this.InvokeAsync("EnviaSMSQuebra", new object[] {
                        NumUsu,
                        Senha,
                        SeuNum,
                        Celular,
                        Mensagem}, this.EnviaSMSQuebraOperationCompleted, userState);
        }
        
        private void OnEnviaSMSQuebraOperationCompleted(object arg) {
            if ((this.EnviaSMSQuebraCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.EnviaSMSQuebraCompleted(this, new EnviaSMSQuebraCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://www.twwwireless.com.br/reluzcap/wsreluzcap/EnviaSMSConcatenadoSemAcento", RequestNamespace="https://www.twwwireless.com.br/reluzcap/wsreluzcap", ResponseNamespace="https://www.twwwireless.com.br/reluzcap/wsreluzcap", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string EnviaSMSConcatenadoSemAcento(string NumUsu, string Senha, string SeuNum, int Serie, string Celular, string Mensagem) {
            object[] results = this.Invoke("EnviaSMSConcatenadoSemAcento", new object[] {
                        NumUsu,
                        Senha,
                        SeuNum,
                        Serie,
                        Celular,
                        Mensagem});
            return ((string)(results[0]));
        }
        
        public void EnviaSMSConcatenadoSemAcentoAsync(string NumUsu, string Senha, string SeuNum, int Serie, string Celular, string Mensagem) {
            this.EnviaSMSConcatenadoSemAcentoAsync(NumUsu, Senha, SeuNum, Serie, Celular, Mensagem, null);
        }
        
        public void EnviaSMSConcatenadoSemAcentoAsync(string NumUsu, string Senha, string SeuNum, int Serie, string Celular, string Mensagem, object userState) {
            if ((this.EnviaSMSConcatenadoSemAcentoOperationCompleted == null)) {
                this.EnviaSMSConcatenadoSemAcentoOperationCompleted = new System.Threading.SendOrPostCallback(this.OnEnviaSMSConcatenadoSemAcentoOperationCompleted);
            }
            this.InvokeAsync("EnviaSMSConcatenadoSemAcento", new object[] {
                        NumUsu,
                        Senha,
                        SeuNum,
                        Serie,
                        Celular,
                        Mensagem}, this.EnviaSMSConcatenadoSemAcentoOperationCompleted, userState);
        }
        
        private void OnEnviaSMSConcatenadoSemAcentoOperationCompleted(object arg) {
            if ((this.EnviaSMSConcatenadoSemAcentoCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.EnviaSMSConcatenadoSemAcentoCompleted(this, new EnviaSMSConcatenadoSemAcentoCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://www.twwwireless.com.br/reluzcap/wsreluzcap/EnviaSMSConcatenadoComAcento", RequestNamespace="https://www.twwwireless.com.br/reluzcap/wsreluzcap", ResponseNamespace="https://www.twwwireless.com.br/reluzcap/wsreluzcap", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string EnviaSMSConcatenadoComAcento(string NumUsu, string Senha, string SeuNum, int Serie, string Celular, string Mensagem) {
            object[] results = this.Invoke("EnviaSMSConcatenadoComAcento", new object[] {
                        NumUsu,
                        Senha,
                        SeuNum,
                        Serie,
                        Celular,
                        Mensagem});
            return ((string)(results[0]));
        }
        
        public void EnviaSMSConcatenadoComAcentoAsync(string NumUsu, string Senha, string SeuNum, int Serie, string Celular, string Mensagem) {
            this.EnviaSMSConcatenadoComAcentoAsync(NumUsu, Senha, SeuNum, Serie, Celular, Mensagem, null);
        }
        
        public void EnviaSMSConcatenadoComAcentoAsync(string NumUsu, string Senha, string SeuNum, int Serie, string Celular, string Mensagem, object userState) {
            if ((this.EnviaSMSConcatenadoComAcentoOperationCompleted == null)) {
                this.EnviaSMSConcatenadoComAcentoOperationCompleted = new System.Threading.SendOrPostCallback(this.OnEnviaSMSConcatenadoComAcentoOperationCompleted);
            }
            this.InvokeAsync("EnviaSMSConcatenadoComAcento", new object[] {
                        NumUsu,
                        Senha,
                        SeuNum,
                        Serie,
                        Celular,
                        Mensagem}, this.EnviaSMSConcatenadoComAcentoOperationCompleted, userState);
        }
        
        private void OnEnviaSMSConcatenadoComAcentoOperationCompleted(object arg) {
            if ((this.EnviaSMSConcatenadoComAcentoCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.EnviaSMSConcatenadoComAcentoCompleted(this, new EnviaSMSConcatenadoComAcentoCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://www.twwwireless.com.br/reluzcap/wsreluzcap/EnviaSMSAlt", RequestNamespace="https://www.twwwireless.com.br/reluzcap/wsreluzcap", ResponseNamespace="https://www.twwwireless.com.br/reluzcap/wsreluzcap", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string EnviaSMSAlt(string user, string pwd, string msgid, string phone, string msgtext) {
            object[] results = this.Invoke("EnviaSMSAlt", new object[] {
                        user,
                        pwd,
                        msgid,
                        phone,
                        msgtext});
            return ((string)(results[0]));
        }
        
        public void EnviaSMSAltAsync(string user, string pwd, string msgid, string phone, string msgtext) {
            this.EnviaSMSAltAsync(user, pwd, msgid, phone, msgtext, null);
        }
        
        public void EnviaSMSAltAsync(string user, string pwd, string msgid, string phone, string msgtext, object userState) {
            if ((this.EnviaSMSAltOperationCompleted == null)) {
                this.EnviaSMSAltOperationCompleted = new System.Threading.SendOrPostCallback(this.OnEnviaSMSAltOperationCompleted);
            }
            this.InvokeAsync("EnviaSMSAlt", new object[] {
                        user,
                        pwd,
                        msgid,
                        phone,
                        msgtext}, this.EnviaSMSAltOperationCompleted, userState);
        }
        
        private void OnEnviaSMSAltOperationCompleted(object arg) {
            if ((this.EnviaSMSAltCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.EnviaSMSAltCompleted(this, new EnviaSMSAltCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://www.twwwireless.com.br/reluzcap/wsreluzcap/EnviaSMSAge", RequestNamespace="https://www.twwwireless.com.br/reluzcap/wsreluzcap", ResponseNamespace="https://www.twwwireless.com.br/reluzcap/wsreluzcap", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string EnviaSMSAge(string NumUsu, string Senha, string SeuNum, string Celular, string Mensagem, System.DateTime Agendamento) {
            object[] results = this.Invoke("EnviaSMSAge", new object[] {
                        NumUsu,
                        Senha,
                        SeuNum,
                        Celular,
                        Mensagem,
                        Agendamento});
            return ((string)(results[0]));
        }
        
        public void EnviaSMSAgeAsync(string NumUsu, string Senha, string SeuNum, string Celular, string Mensagem, System.DateTime Agendamento) {
            this.EnviaSMSAgeAsync(NumUsu, Senha, SeuNum, Celular, Mensagem, Agendamento, null);
        }
        
        public void EnviaSMSAgeAsync(string NumUsu, string Senha, string SeuNum, string Celular, string Mensagem, System.DateTime Agendamento, object userState) {
            if ((this.EnviaSMSAgeOperationCompleted == null)) {
                this.EnviaSMSAgeOperationCompleted = new System.Threading.SendOrPostCallback(this.OnEnviaSMSAgeOperationCompleted);
            }
            this.InvokeAsync("EnviaSMSAge", new object[] {
                        NumUsu,
                        Senha,
                        SeuNum,
                        Celular,
                        Mensagem,
                        Agendamento}, this.EnviaSMSAgeOperationCompleted, userState);
        }
        
        private void OnEnviaSMSAgeOperationCompleted(object arg) {
            if ((this.EnviaSMSAgeCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.EnviaSMSAgeCompleted(this, new EnviaSMSAgeCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://www.twwwireless.com.br/reluzcap/wsreluzcap/EnviaSMSTemplate", RequestNamespace="https://www.twwwireless.com.br/reluzcap/wsreluzcap", ResponseNamespace="https://www.twwwireless.com.br/reluzcap/wsreluzcap", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string EnviaSMSTemplate(string NumUsu, string Senha, string Template, string SeuNum, string Celular, string VarNome, string Var1, string Var2, string Var3, string Var4, string Agendamento) {
            object[] results = this.Invoke("EnviaSMSTemplate", new object[] {
                        NumUsu,
                        Senha,
                        Template,
                        SeuNum,
                        Celular,
                        VarNome,
                        Var1,
                        Var2,
                        Var3,
                        Var4,
                        Agendamento});
            return ((string)(results[0]));
        }
        
        public void EnviaSMSTemplateAsync(string NumUsu, string Senha, string Template, string SeuNum, string Celular, string VarNome, string Var1, string Var2, string Var3, string Var4, string Agendamento) {
            this.EnviaSMSTemplateAsync(NumUsu, Senha, Template, SeuNum, Celular, VarNome, Var1, Var2, Var3, Var4, Agendamento, null);
        }
        
        public void EnviaSMSTemplateAsync(string NumUsu, string Senha, string Template, string SeuNum, string Celular, string VarNome, string Var1, string Var2, string Var3, string Var4, string Agendamento, object userState) {
            if ((this.EnviaSMSTemplateOperationCompleted == null)) {
                this.EnviaSMSTemplateOperationCompleted = new System.Threading.SendOrPostCallback(this.OnEnviaSMSTemplateOperationCompleted);
            }
            this.InvokeAsync("EnviaSMSTemplate", new object[] {
                        NumUsu,
                        Senha,
                        Template,
                        SeuNum,
                        Celular,
                        VarNome,
                        Var1,
                        Var2,
                        Var3,
                        Var4,
                        Agendamento}, this.EnviaSMSTemplateOperationCompleted, userState);
        }
        
        private void OnEnviaSMSTemplateOperationCompleted(object arg) {
            if ((this.EnviaSMSTemplateCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.EnviaSMSTemplateCompleted(this, new EnviaSMSTemplateCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://www.twwwireless.com.br/reluzcap/wsreluzcap/EnviaSMSAgeQuebra", RequestNamespace="https://www.twwwireless.com.br/reluzcap/wsreluzcap", ResponseNamespace="https://www.twwwireless.com.br/reluzcap/wsreluzcap", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string EnviaSMSAgeQuebra(string NumUsu, string Senha, string SeuNum, string Celular, string Mensagem, System.DateTime Agendamento) {
            object[] results = this.Invoke("EnviaSMSAgeQuebra", new object[] {
                        NumUsu,
                        Senha,
                        SeuNum,
                        Celular,
                        Mensagem,
                        Agendamento});
            return ((string)(results[0]));
        }
        
        public void EnviaSMSAgeQuebraAsync(string NumUsu, string Senha, string SeuNum, string Celular, string Mensagem, System.DateTime Agendamento) {
            this.EnviaSMSAgeQuebraAsync(NumUsu, Senha, SeuNum, Celular, Mensagem, Agendamento, null);
        }
        
        public void EnviaSMSAgeQuebraAsync(string NumUsu, string Senha, string SeuNum, string Celular, string Mensagem, System.DateTime Agendamento, object userState) {
            if ((this.EnviaSMSAgeQuebraOperationCompleted == null)) {
                this.EnviaSMSAgeQuebraOperationCompleted = new System.Threading.SendOrPostCallback(this.OnEnviaSMSAgeQuebraOperationCompleted);
            }
            this.InvokeAsync("EnviaSMSAgeQuebra", new object[] {
                        NumUsu,
                        Senha,
                        SeuNum,
                        Celular,
                        Mensagem,
                        Agendamento}, this.EnviaSMSAgeQuebraOperationCompleted, userState);
        }
        
        private void OnEnviaSMSAgeQuebraOperationCompleted(object arg) {
            if ((this.EnviaSMSAgeQuebraCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.EnviaSMSAgeQuebraCompleted(this, new EnviaSMSAgeQuebraCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://www.twwwireless.com.br/reluzcap/wsreluzcap/EnviaSMSDataSet", RequestNamespace="https://www.twwwireless.com.br/reluzcap/wsreluzcap", ResponseNamespace="https://www.twwwireless.com.br/reluzcap/wsreluzcap", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string EnviaSMSDataSet(string NumUsu, string Senha, System.Data.DataSet DS) {
            object[] results = this.Invoke("EnviaSMSDataSet", new object[] {
                        NumUsu,
                        Senha,
                        DS});
            return ((string)(results[0]));
        }
        
        public void EnviaSMSDataSetAsync(string NumUsu, string Senha, System.Data.DataSet DS) {
            this.EnviaSMSDataSetAsync(NumUsu, Senha, DS, null);
        }
        
        public void EnviaSMSDataSetAsync(string NumUsu, string Senha, System.Data.DataSet DS, object userState) {
            if ((this.EnviaSMSDataSetOperationCompleted == null)) {
                this.EnviaSMSDataSetOperationCompleted = new System.Threading.SendOrPostCallback(this.OnEnviaSMSDataSetOperationCompleted);
            }
            this.InvokeAsync("EnviaSMSDataSet", new object[] {
                        NumUsu,
                        Senha,
                        DS}, this.EnviaSMSDataSetOperationCompleted, userState);
        }
        
        private void OnEnviaSMSDataSetOperationCompleted(object arg) {
            if ((this.EnviaSMSDataSetCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.EnviaSMSDataSetCompleted(this, new EnviaSMSDataSetCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://www.twwwireless.com.br/reluzcap/wsreluzcap/EnviaSMSXML", RequestNamespace="https://www.twwwireless.com.br/reluzcap/wsreluzcap", ResponseNamespace="https://www.twwwireless.com.br/reluzcap/wsreluzcap", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string EnviaSMSXML(string NumUsu, string Senha, string StrXML) {
            object[] results = this.Invoke("EnviaSMSXML", new object[] {
                        NumUsu,
                        Senha,
                        StrXML});
            return ((string)(results[0]));
        }
        
        public void EnviaSMSXMLAsync(string NumUsu, string Senha, string StrXML) {
            this.EnviaSMSXMLAsync(NumUsu, Senha, StrXML, null);
        }
        
        public void EnviaSMSXMLAsync(string NumUsu, string Senha, string StrXML, object userState) {
            if ((this.EnviaSMSXMLOperationCompleted == null)) {
                this.EnviaSMSXMLOperationCompleted = new System.Threading.SendOrPostCallback(this.OnEnviaSMSXMLOperationCompleted);
            }
            this.InvokeAsync("EnviaSMSXML", new object[] {
                        NumUsu,
                        Senha,
                        StrXML}, this.EnviaSMSXMLOperationCompleted, userState);
        }
        
        private void OnEnviaSMSXMLOperationCompleted(object arg) {
            if ((this.EnviaSMSXMLCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.EnviaSMSXMLCompleted(this, new EnviaSMSXMLCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://www.twwwireless.com.br/reluzcap/wsreluzcap/EnviaSMSTIM", RequestNamespace="https://www.twwwireless.com.br/reluzcap/wsreluzcap", ResponseNamespace="https://www.twwwireless.com.br/reluzcap/wsreluzcap", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Xml.XmlNode EnviaSMSTIM(string XMLString) {
            object[] results = this.Invoke("EnviaSMSTIM", new object[] {
                        XMLString});
            return ((System.Xml.XmlNode)(results[0]));
        }
        
        public void EnviaSMSTIMAsync(string XMLString) {
            this.EnviaSMSTIMAsync(XMLString, null);
        }
        
        public void EnviaSMSTIMAsync(string XMLString, object userState) {
            if ((this.EnviaSMSTIMOperationCompleted == null)) {
                this.EnviaSMSTIMOperationCompleted = new System.Threading.SendOrPostCallback(this.OnEnviaSMSTIMOperationCompleted);
            }
            this.InvokeAsync("EnviaSMSTIM", new object[] {
                        XMLString}, this.EnviaSMSTIMOperationCompleted, userState);
        }
        
        private void OnEnviaSMSTIMOperationCompleted(object arg) {
            if ((this.EnviaSMSTIMCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.EnviaSMSTIMCompleted(this, new EnviaSMSTIMCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://www.twwwireless.com.br/reluzcap/wsreluzcap/StatusSMS", RequestNamespace="https://www.twwwireless.com.br/reluzcap/wsreluzcap", ResponseNamespace="https://www.twwwireless.com.br/reluzcap/wsreluzcap", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Data.DataSet StatusSMS(string NumUsu, string Senha, string SeuNum) {
            object[] results = this.Invoke("StatusSMS", new object[] {
                        NumUsu,
                        Senha,
                        SeuNum});
            return ((System.Data.DataSet)(results[0]));
        }
        
        public void StatusSMSAsync(string NumUsu, string Senha, string SeuNum) {
            this.StatusSMSAsync(NumUsu, Senha, SeuNum, null);
        }
        
        public void StatusSMSAsync(string NumUsu, string Senha, string SeuNum, object userState) {
            if ((this.StatusSMSOperationCompleted == null)) {
                this.StatusSMSOperationCompleted = new System.Threading.SendOrPostCallback(this.OnStatusSMSOperationCompleted);
            }
            this.InvokeAsync("StatusSMS", new object[] {
                        NumUsu,
                        Senha,
                        SeuNum}, this.StatusSMSOperationCompleted, userState);
        }
        
        private void OnStatusSMSOperationCompleted(object arg) {
            if ((this.StatusSMSCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.StatusSMSCompleted(this, new StatusSMSCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://www.twwwireless.com.br/reluzcap/wsreluzcap/StatusSMS2SN", RequestNamespace="https://www.twwwireless.com.br/reluzcap/wsreluzcap", ResponseNamespace="https://www.twwwireless.com.br/reluzcap/wsreluzcap", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Data.DataSet StatusSMS2SN(string NumUsu, string Senha, string SeuNum1, string SeuNum2) {
            object[] results = this.Invoke("StatusSMS2SN", new object[] {
                        NumUsu,
                        Senha,
                        SeuNum1,
                        SeuNum2});
            return ((System.Data.DataSet)(results[0]));
        }
        
        public void StatusSMS2SNAsync(string NumUsu, string Senha, string SeuNum1, string SeuNum2) {
            this.StatusSMS2SNAsync(NumUsu, Senha, SeuNum1, SeuNum2, null);
        }
        
        public void StatusSMS2SNAsync(string NumUsu, string Senha, string SeuNum1, string SeuNum2, object userState) {
            if ((this.StatusSMS2SNOperationCompleted == null)) {
                this.StatusSMS2SNOperationCompleted = new System.Threading.SendOrPostCallback(this.OnStatusSMS2SNOperationCompleted);
            }
            this.InvokeAsync("StatusSMS2SN", new object[] {
                        NumUsu,
                        Senha,
                        SeuNum1,
                        SeuNum2}, this.StatusSMS2SNOperationCompleted, userState);
        }
        
        private void OnStatusSMS2SNOperationCompleted(object arg) {
            if ((this.StatusSMS2SNCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.StatusSMS2SNCompleted(this, new StatusSMS2SNCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://www.twwwireless.com.br/reluzcap/wsreluzcap/StatusSMSDataSet", RequestNamespace="https://www.twwwireless.com.br/reluzcap/wsreluzcap", ResponseNamespace="https://www.twwwireless.com.br/reluzcap/wsreluzcap", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Data.DataSet StatusSMSDataSet(string NumUsu, string Senha, System.Data.DataSet DS) {
            object[] results = this.Invoke("StatusSMSDataSet", new object[] {
                        NumUsu,
                        Senha,
                        DS});
            return ((System.Data.DataSet)(results[0]));
        }
        
        public void StatusSMSDataSetAsync(string NumUsu, string Senha, System.Data.DataSet DS) {
            this.StatusSMSDataSetAsync(NumUsu, Senha, DS, null);
        }
        
        public void StatusSMSDataSetAsync(string NumUsu, string Senha, System.Data.DataSet DS, object userState) {
            if ((this.StatusSMSDataSetOperationCompleted == null)) {
                this.StatusSMSDataSetOperationCompleted = new System.Threading.SendOrPostCallback(this.OnStatusSMSDataSetOperationCompleted);
            }
            this.InvokeAsync("StatusSMSDataSet", new object[] {
                        NumUsu,
                        Senha,
                        DS}, this.StatusSMSDataSetOperationCompleted, userState);
        }
        
        private void OnStatusSMSDataSetOperationCompleted(object arg) {
            if ((this.StatusSMSDataSetCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.StatusSMSDataSetCompleted(this, new StatusSMSDataSetCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://www.twwwireless.com.br/reluzcap/wsreluzcap/BuscaSMS", RequestNamespace="https://www.twwwireless.com.br/reluzcap/wsreluzcap", ResponseNamespace="https://www.twwwireless.com.br/reluzcap/wsreluzcap", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Data.DataSet BuscaSMS(string NumUsu, string Senha, System.DateTime DataIni, System.DateTime DataFim) {
            object[] results = this.Invoke("BuscaSMS", new object[] {
                        NumUsu,
                        Senha,
                        DataIni,
                        DataFim});
            return ((System.Data.DataSet)(results[0]));
        }
        
        public void BuscaSMSAsync(string NumUsu, string Senha, System.DateTime DataIni, System.DateTime DataFim) {
            this.BuscaSMSAsync(NumUsu, Senha, DataIni, DataFim, null);
        }
        
        public void BuscaSMSAsync(string NumUsu, string Senha, System.DateTime DataIni, System.DateTime DataFim, object userState) {
            if ((this.BuscaSMSOperationCompleted == null)) {
                this.BuscaSMSOperationCompleted = new System.Threading.SendOrPostCallback(this.OnBuscaSMSOperationCompleted);
            }
            this.InvokeAsync("BuscaSMS", new object[] {
                        NumUsu,
                        Senha,
                        DataIni,
                        DataFim}, this.BuscaSMSOperationCompleted, userState);
        }
        
        private void OnBuscaSMSOperationCompleted(object arg) {
            if ((this.BuscaSMSCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.BuscaSMSCompleted(this, new BuscaSMSCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://www.twwwireless.com.br/reluzcap/wsreluzcap/BuscaSMSMO", RequestNamespace="https://www.twwwireless.com.br/reluzcap/wsreluzcap", ResponseNamespace="https://www.twwwireless.com.br/reluzcap/wsreluzcap", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Data.DataSet BuscaSMSMO(string NumUsu, string Senha, System.DateTime DataIni, System.DateTime DataFim) {
            object[] results = this.Invoke("BuscaSMSMO", new object[] {
                        NumUsu,
                        Senha,
                        DataIni,
                        DataFim});
            return ((System.Data.DataSet)(results[0]));
        }
        
        public void BuscaSMSMOAsync(string NumUsu, string Senha, System.DateTime DataIni, System.DateTime DataFim) {
            this.BuscaSMSMOAsync(NumUsu, Senha, DataIni, DataFim, null);
        }
        
        public void BuscaSMSMOAsync(string NumUsu, string Senha, System.DateTime DataIni, System.DateTime DataFim, object userState) {
            if ((this.BuscaSMSMOOperationCompleted == null)) {
                this.BuscaSMSMOOperationCompleted = new System.Threading.SendOrPostCallback(this.OnBuscaSMSMOOperationCompleted);
            }
            this.InvokeAsync("BuscaSMSMO", new object[] {
                        NumUsu,
                        Senha,
                        DataIni,
                        DataFim}, this.BuscaSMSMOOperationCompleted, userState);
        }
        
        private void OnBuscaSMSMOOperationCompleted(object arg) {
            if ((this.BuscaSMSMOCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.BuscaSMSMOCompleted(this, new BuscaSMSMOCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://www.twwwireless.com.br/reluzcap/wsreluzcap/BuscaSMSAgenda", RequestNamespace="https://www.twwwireless.com.br/reluzcap/wsreluzcap", ResponseNamespace="https://www.twwwireless.com.br/reluzcap/wsreluzcap", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Data.DataSet BuscaSMSAgenda(string NumUsu, string Senha, string SeuNum) {
            object[] results = this.Invoke("BuscaSMSAgenda", new object[] {
                        NumUsu,
                        Senha,
                        SeuNum});
            return ((System.Data.DataSet)(results[0]));
        }
        
        public void BuscaSMSAgendaAsync(string NumUsu, string Senha, string SeuNum) {
            this.BuscaSMSAgendaAsync(NumUsu, Senha, SeuNum, null);
        }
        
        public void BuscaSMSAgendaAsync(string NumUsu, string Senha, string SeuNum, object userState) {
            if ((this.BuscaSMSAgendaOperationCompleted == null)) {
                this.BuscaSMSAgendaOperationCompleted = new System.Threading.SendOrPostCallback(this.OnBuscaSMSAgendaOperationCompleted);
            }
            this.InvokeAsync("BuscaSMSAgenda", new object[] {
                        NumUsu,
                        Senha,
                        SeuNum}, this.BuscaSMSAgendaOperationCompleted, userState);
        }
        
        private void OnBuscaSMSAgendaOperationCompleted(object arg) {
            if ((this.BuscaSMSAgendaCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.BuscaSMSAgendaCompleted(this, new BuscaSMSAgendaCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://www.twwwireless.com.br/reluzcap/wsreluzcap/BuscaSMSAgendaDataSet", RequestNamespace="https://www.twwwireless.com.br/reluzcap/wsreluzcap", ResponseNamespace="https://www.twwwireless.com.br/reluzcap/wsreluzcap", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Data.DataSet BuscaSMSAgendaDataSet(string NumUsu, string Senha, System.Data.DataSet DS) {
            object[] results = this.Invoke("BuscaSMSAgendaDataSet", new object[] {
                        NumUsu,
                        Senha,
                        DS});
            return ((System.Data.DataSet)(results[0]));
        }
        
        public void BuscaSMSAgendaDataSetAsync(string NumUsu, string Senha, System.Data.DataSet DS) {
            this.BuscaSMSAgendaDataSetAsync(NumUsu, Senha, DS, null);
        }
        
        public void BuscaSMSAgendaDataSetAsync(string NumUsu, string Senha, System.Data.DataSet DS, object userState) {
            if ((this.BuscaSMSAgendaDataSetOperationCompleted == null)) {
                this.BuscaSMSAgendaDataSetOperationCompleted = new System.Threading.SendOrPostCallback(this.OnBuscaSMSAgendaDataSetOperationCompleted);
            }
            this.InvokeAsync("BuscaSMSAgendaDataSet", new object[] {
                        NumUsu,
                        Senha,
                        DS}, this.BuscaSMSAgendaDataSetOperationCompleted, userState);
        }
        
        private void OnBuscaSMSAgendaDataSetOperationCompleted(object arg) {
            if ((this.BuscaSMSAgendaDataSetCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.BuscaSMSAgendaDataSetCompleted(this, new BuscaSMSAgendaDataSetCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://www.twwwireless.com.br/reluzcap/wsreluzcap/DelSMSAgenda", RequestNamespace="https://www.twwwireless.com.br/reluzcap/wsreluzcap", ResponseNamespace="https://www.twwwireless.com.br/reluzcap/wsreluzcap", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string DelSMSAgenda(string NumUsu, string Senha, System.DateTime Agendamento, string SeuNum) {
            object[] results = this.Invoke("DelSMSAgenda", new object[] {
                        NumUsu,
                        Senha,
                        Agendamento,
                        SeuNum});
            return ((string)(results[0]));
        }
        
        public void DelSMSAgendaAsync(string NumUsu, string Senha, System.DateTime Agendamento, string SeuNum) {
            this.DelSMSAgendaAsync(NumUsu, Senha, Agendamento, SeuNum, null);
        }
        
        public void DelSMSAgendaAsync(string NumUsu, string Senha, System.DateTime Agendamento, string SeuNum, object userState) {
            if ((this.DelSMSAgendaOperationCompleted == null)) {
                this.DelSMSAgendaOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDelSMSAgendaOperationCompleted);
            }
            this.InvokeAsync("DelSMSAgenda", new object[] {
                        NumUsu,
                        Senha,
                        Agendamento,
                        SeuNum}, this.DelSMSAgendaOperationCompleted, userState);
        }
        
        private void OnDelSMSAgendaOperationCompleted(object arg) {
            if ((this.DelSMSAgendaCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.DelSMSAgendaCompleted(this, new DelSMSAgendaCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://www.twwwireless.com.br/reluzcap/wsreluzcap/AlteraSenha", RequestNamespace="https://www.twwwireless.com.br/reluzcap/wsreluzcap", ResponseNamespace="https://www.twwwireless.com.br/reluzcap/wsreluzcap", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool AlteraSenha(string NumUsu, string SenhaAntiga, string SenhaNova) {
            object[] results = this.Invoke("AlteraSenha", new object[] {
                        NumUsu,
                        SenhaAntiga,
                        SenhaNova});
            return ((bool)(results[0]));
        }
        
        public void AlteraSenhaAsync(string NumUsu, string SenhaAntiga, string SenhaNova) {
            this.AlteraSenhaAsync(NumUsu, SenhaAntiga, SenhaNova, null);
        }
        
        public void AlteraSenhaAsync(string NumUsu, string SenhaAntiga, string SenhaNova, object userState) {
            if ((this.AlteraSenhaOperationCompleted == null)) {
                this.AlteraSenhaOperationCompleted = new System.Threading.SendOrPostCallback(this.OnAlteraSenhaOperationCompleted);
            }
            this.InvokeAsync("AlteraSenha", new object[] {
                        NumUsu,
                        SenhaAntiga,
                        SenhaNova}, this.AlteraSenhaOperationCompleted, userState);
        }
        
        private void OnAlteraSenhaOperationCompleted(object arg) {
            if ((this.AlteraSenhaCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.AlteraSenhaCompleted(this, new AlteraSenhaCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://www.twwwireless.com.br/reluzcap/wsreluzcap/VerBL", RequestNamespace="https://www.twwwireless.com.br/reluzcap/wsreluzcap", ResponseNamespace="https://www.twwwireless.com.br/reluzcap/wsreluzcap", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Data.DataSet VerBL(string NumUsu, string Senha) {
            object[] results = this.Invoke("VerBL", new object[] {
                        NumUsu,
                        Senha});
            return ((System.Data.DataSet)(results[0]));
        }
        
        public void VerBLAsync(string NumUsu, string Senha) {
            this.VerBLAsync(NumUsu, Senha, null);
        }
        
        public void VerBLAsync(string NumUsu, string Senha, object userState) {
            if ((this.VerBLOperationCompleted == null)) {
                this.VerBLOperationCompleted = new System.Threading.SendOrPostCallback(this.OnVerBLOperationCompleted);
            }
            this.InvokeAsync("VerBL", new object[] {
                        NumUsu,
                        Senha}, this.VerBLOperationCompleted, userState);
        }
        
        private void OnVerBLOperationCompleted(object arg) {
            if ((this.VerBLCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.VerBLCompleted(this, new VerBLCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://www.twwwireless.com.br/reluzcap/wsreluzcap/InsBL", RequestNamespace="https://www.twwwireless.com.br/reluzcap/wsreluzcap", ResponseNamespace="https://www.twwwireless.com.br/reluzcap/wsreluzcap", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int InsBL(string NumUsu, string Senha, string Celular) {
            object[] results = this.Invoke("InsBL", new object[] {
                        NumUsu,
                        Senha,
                        Celular});
            return ((int)(results[0]));
        }
        
        public void InsBLAsync(string NumUsu, string Senha, string Celular) {
            this.InsBLAsync(NumUsu, Senha, Celular, null);
        }
        
        public void InsBLAsync(string NumUsu, string Senha, string Celular, object userState) {
            if ((this.InsBLOperationCompleted == null)) {
                this.InsBLOperationCompleted = new System.Threading.SendOrPostCallback(this.OnInsBLOperationCompleted);
            }
            this.InvokeAsync("InsBL", new object[] {
                        NumUsu,
                        Senha,
                        Celular}, this.InsBLOperationCompleted, userState);
        }
        
        private void OnInsBLOperationCompleted(object arg) {
            if ((this.InsBLCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.InsBLCompleted(this, new InsBLCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://www.twwwireless.com.br/reluzcap/wsreluzcap/VerCredito", RequestNamespace="https://www.twwwireless.com.br/reluzcap/wsreluzcap", ResponseNamespace="https://www.twwwireless.com.br/reluzcap/wsreluzcap", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int VerCredito(string NumUsu, string Senha) {
            object[] results = this.Invoke("VerCredito", new object[] {
                        NumUsu,
                        Senha});
            return ((int)(results[0]));
        }
        
        public void VerCreditoAsync(string NumUsu, string Senha) {
            this.VerCreditoAsync(NumUsu, Senha, null);
        }
        
        public void VerCreditoAsync(string NumUsu, string Senha, object userState) {
            if ((this.VerCreditoOperationCompleted == null)) {
                this.VerCreditoOperationCompleted = new System.Threading.SendOrPostCallback(this.OnVerCreditoOperationCompleted);
            }
            this.InvokeAsync("VerCredito", new object[] {
                        NumUsu,
                        Senha}, this.VerCreditoOperationCompleted, userState);
        }
        
        private void OnVerCreditoOperationCompleted(object arg) {
            if ((this.VerCreditoCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.VerCreditoCompleted(this, new VerCreditoCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://www.twwwireless.com.br/reluzcap/wsreluzcap/VerValidade", RequestNamespace="https://www.twwwireless.com.br/reluzcap/wsreluzcap", ResponseNamespace="https://www.twwwireless.com.br/reluzcap/wsreluzcap", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.DateTime VerValidade(string NumUsu, string Senha) {
            object[] results = this.Invoke("VerValidade", new object[] {
                        NumUsu,
                        Senha});
            return ((System.DateTime)(results[0]));
        }
        
        public void VerValidadeAsync(string NumUsu, string Senha) {
            this.VerValidadeAsync(NumUsu, Senha, null);
        }
        
        public void VerValidadeAsync(string NumUsu, string Senha, object userState) {
            if ((this.VerValidadeOperationCompleted == null)) {
                this.VerValidadeOperationCompleted = new System.Threading.SendOrPostCallback(this.OnVerValidadeOperationCompleted);
            }
            this.InvokeAsync("VerValidade", new object[] {
                        NumUsu,
                        Senha}, this.VerValidadeOperationCompleted, userState);
        }
        
        private void OnVerValidadeOperationCompleted(object arg) {
            if ((this.VerValidadeCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.VerValidadeCompleted(this, new VerValidadeCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://www.twwwireless.com.br/reluzcap/wsreluzcap/EnviaSMSOTA8Bit", RequestNamespace="https://www.twwwireless.com.br/reluzcap/wsreluzcap", ResponseNamespace="https://www.twwwireless.com.br/reluzcap/wsreluzcap", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string EnviaSMSOTA8Bit(string NumUsu, string Senha, string SeuNum, string Celular, string Header, string Data) {
            object[] results = this.Invoke("EnviaSMSOTA8Bit", new object[] {
                        NumUsu,
                        Senha,
                        SeuNum,
                        Celular,
                        Header,
                        Data});
            return ((string)(results[0]));
        }
        
        public void EnviaSMSOTA8BitAsync(string NumUsu, string Senha, string SeuNum, string Celular, string Header, string Data) {
            this.EnviaSMSOTA8BitAsync(NumUsu, Senha, SeuNum, Celular, Header, Data, null);
        }
        
        public void EnviaSMSOTA8BitAsync(string NumUsu, string Senha, string SeuNum, string Celular, string Header, string Data, object userState) {
            if ((this.EnviaSMSOTA8BitOperationCompleted == null)) {
                this.EnviaSMSOTA8BitOperationCompleted = new System.Threading.SendOrPostCallback(this.OnEnviaSMSOTA8BitOperationCompleted);
            }
            this.InvokeAsync("EnviaSMSOTA8Bit", new object[] {
                        NumUsu,
                        Senha,
                        SeuNum,
                        Celular,
                        Header,
                        Data}, this.EnviaSMSOTA8BitOperationCompleted, userState);
        }
        
        private void OnEnviaSMSOTA8BitOperationCompleted(object arg) {
            if ((this.EnviaSMSOTA8BitCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.EnviaSMSOTA8BitCompleted(this, new EnviaSMSOTA8BitCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://www.twwwireless.com.br/reluzcap/wsreluzcap/EnviaSMSESMDCS", RequestNamespace="https://www.twwwireless.com.br/reluzcap/wsreluzcap", ResponseNamespace="https://www.twwwireless.com.br/reluzcap/wsreluzcap", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string EnviaSMSESMDCS(string NumUsu, string Senha, string SeuNum, string Celular, string ESM, string DCS, string Header, string Mensagem) {
            object[] results = this.Invoke("EnviaSMSESMDCS", new object[] {
                        NumUsu,
                        Senha,
                        SeuNum,
                        Celular,
                        ESM,
                        DCS,
                        Header,
                        Mensagem});
            return ((string)(results[0]));
        }
        
        public void EnviaSMSESMDCSAsync(string NumUsu, string Senha, string SeuNum, string Celular, string ESM, string DCS, string Header, string Mensagem) {
            this.EnviaSMSESMDCSAsync(NumUsu, Senha, SeuNum, Celular, ESM, DCS, Header, Mensagem, null);
        }
        
        public void EnviaSMSESMDCSAsync(string NumUsu, string Senha, string SeuNum, string Celular, string ESM, string DCS, string Header, string Mensagem, object userState) {
            if ((this.EnviaSMSESMDCSOperationCompleted == null)) {
                this.EnviaSMSESMDCSOperationCompleted = new System.Threading.SendOrPostCallback(this.OnEnviaSMSESMDCSOperationCompleted);
            }
            this.InvokeAsync("EnviaSMSESMDCS", new object[] {
                        NumUsu,
                        Senha,
                        SeuNum,
                        Celular,
                        ESM,
                        DCS,
                        Header,
                        Mensagem}, this.EnviaSMSESMDCSOperationCompleted, userState);
        }
        
        private void OnEnviaSMSESMDCSOperationCompleted(object arg) {
            if ((this.EnviaSMSESMDCSCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.EnviaSMSESMDCSCompleted(this, new EnviaSMSESMDCSCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://www.twwwireless.com.br/reluzcap/wsreluzcap/ResetaStatusLido", RequestNamespace="https://www.twwwireless.com.br/reluzcap/wsreluzcap", ResponseNamespace="https://www.twwwireless.com.br/reluzcap/wsreluzcap", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string ResetaStatusLido(string NumUsu, string Senha) {
            object[] results = this.Invoke("ResetaStatusLido", new object[] {
                        NumUsu,
                        Senha});
            return ((string)(results[0]));
        }
        
        public void ResetaStatusLidoAsync(string NumUsu, string Senha) {
            this.ResetaStatusLidoAsync(NumUsu, Senha, null);
        }
        
        public void ResetaStatusLidoAsync(string NumUsu, string Senha, object userState) {
            if ((this.ResetaStatusLidoOperationCompleted == null)) {
                this.ResetaStatusLidoOperationCompleted = new System.Threading.SendOrPostCallback(this.OnResetaStatusLidoOperationCompleted);
            }
            this.InvokeAsync("ResetaStatusLido", new object[] {
                        NumUsu,
                        Senha}, this.ResetaStatusLidoOperationCompleted, userState);
        }
        
        private void OnResetaStatusLidoOperationCompleted(object arg) {
            if ((this.ResetaStatusLidoCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ResetaStatusLidoCompleted(this, new ResetaStatusLidoCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://www.twwwireless.com.br/reluzcap/wsreluzcap/ResetaMOLido", RequestNamespace="https://www.twwwireless.com.br/reluzcap/wsreluzcap", ResponseNamespace="https://www.twwwireless.com.br/reluzcap/wsreluzcap", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string ResetaMOLido(string NumUsu, string Senha) {
            object[] results = this.Invoke("ResetaMOLido", new object[] {
                        NumUsu,
                        Senha});
            return ((string)(results[0]));
        }
        
        public void ResetaMOLidoAsync(string NumUsu, string Senha) {
            this.ResetaMOLidoAsync(NumUsu, Senha, null);
        }
        
        public void ResetaMOLidoAsync(string NumUsu, string Senha, object userState) {
            if ((this.ResetaMOLidoOperationCompleted == null)) {
                this.ResetaMOLidoOperationCompleted = new System.Threading.SendOrPostCallback(this.OnResetaMOLidoOperationCompleted);
            }
            this.InvokeAsync("ResetaMOLido", new object[] {
                        NumUsu,
                        Senha}, this.ResetaMOLidoOperationCompleted, userState);
        }
        
        private void OnResetaMOLidoOperationCompleted(object arg) {
            if ((this.ResetaMOLidoCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ResetaMOLidoCompleted(this, new ResetaMOLidoCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://www.twwwireless.com.br/reluzcap/wsreluzcap/StatusSMSNaoLido", RequestNamespace="https://www.twwwireless.com.br/reluzcap/wsreluzcap", ResponseNamespace="https://www.twwwireless.com.br/reluzcap/wsreluzcap", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Data.DataSet StatusSMSNaoLido(string NumUsu, string Senha) {
            object[] results = this.Invoke("StatusSMSNaoLido", new object[] {
                        NumUsu,
                        Senha});
            return ((System.Data.DataSet)(results[0]));
        }
        
        public void StatusSMSNaoLidoAsync(string NumUsu, string Senha) {
            this.StatusSMSNaoLidoAsync(NumUsu, Senha, null);
        }
        
        public void StatusSMSNaoLidoAsync(string NumUsu, string Senha, object userState) {
            if ((this.StatusSMSNaoLidoOperationCompleted == null)) {
                this.StatusSMSNaoLidoOperationCompleted = new System.Threading.SendOrPostCallback(this.OnStatusSMSNaoLidoOperationCompleted);
            }
            this.InvokeAsync("StatusSMSNaoLido", new object[] {
                        NumUsu,
                        Senha}, this.StatusSMSNaoLidoOperationCompleted, userState);
        }
        
        private void OnStatusSMSNaoLidoOperationCompleted(object arg) {
            if ((this.StatusSMSNaoLidoCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.StatusSMSNaoLidoCompleted(this, new StatusSMSNaoLidoCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://www.twwwireless.com.br/reluzcap/wsreluzcap/BuscaSMSMONaoLido", RequestNamespace="https://www.twwwireless.com.br/reluzcap/wsreluzcap", ResponseNamespace="https://www.twwwireless.com.br/reluzcap/wsreluzcap", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Data.DataSet BuscaSMSMONaoLido(string NumUsu, string Senha) {
            object[] results = this.Invoke("BuscaSMSMONaoLido", new object[] {
                        NumUsu,
                        Senha});
            return ((System.Data.DataSet)(results[0]));
        }
        
        public void BuscaSMSMONaoLidoAsync(string NumUsu, string Senha) {
            this.BuscaSMSMONaoLidoAsync(NumUsu, Senha, null);
        }
        
        public void BuscaSMSMONaoLidoAsync(string NumUsu, string Senha, object userState) {
            if ((this.BuscaSMSMONaoLidoOperationCompleted == null)) {
                this.BuscaSMSMONaoLidoOperationCompleted = new System.Threading.SendOrPostCallback(this.OnBuscaSMSMONaoLidoOperationCompleted);
            }
            this.InvokeAsync("BuscaSMSMONaoLido", new object[] {
                        NumUsu,
                        Senha}, this.BuscaSMSMONaoLidoOperationCompleted, userState);
        }
        
        private void OnBuscaSMSMONaoLidoOperationCompleted(object arg) {
            if ((this.BuscaSMSMONaoLidoCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.BuscaSMSMONaoLidoCompleted(this, new BuscaSMSMONaoLidoCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
        
        private bool IsLocalFileSystemWebService(string url) {
            if (((url == null) 
                        || (url == string.Empty))) {
                return false;
            }
            System.Uri wsUri = new System.Uri(url);
            if (((wsUri.Port >= 1024) 
                        && (string.Compare(wsUri.Host, "localHost", System.StringComparison.OrdinalIgnoreCase) == 0))) {
                return true;
            }
            return false;
        }
    }
}
