namespace BrinoTra.Types.Validation {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="SPFAWebServiceLogicSoap", Namespace="http://schemas.brinotra.com/SPFAWS.xsd")]
    public class SPFAWebServiceLogic : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback RegisterUserOperationCompleted;
        
        private System.Threading.SendOrPostCallback RegisterUserVersionOperationCompleted;
        private System.Threading.SendOrPostCallback RegisterUserVersionV4OperationCompleted;
        
        /// <remarks/>
        public SPFAWebServiceLogic() {
            this.Url = global::BrinoTra.Types.Properties.Settings.Default.LicenseServiceUrl;
        }
        
        /// <remarks/>
        public event RegisterUserCompletedEventHandler RegisterUserCompleted;
        
        /// <remarks/>
        public event RegisterUserVersionCompletedEventHandler RegisterUserVersionCompleted;
        public event RegisterUserVersionV4CompletedEventHandler RegisterUserVersionV4Completed;
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.brinotra.com/SPFAWS.xsd/RegisterUser", RequestNamespace="http://schemas.brinotra.com/SPFAWS.xsd", ResponseNamespace="http://schemas.brinotra.com/SPFAWS.xsd", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("RegisterUserResponse")]
        public RegisterUserResponseType RegisterUser([System.Xml.Serialization.XmlElementAttribute("RegisterUser")] RegisterUserType RegisterUser1) {
            object[] results = this.Invoke("RegisterUser", new object[] {
                        RegisterUser1});
            return ((RegisterUserResponseType)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginRegisterUser(RegisterUserType RegisterUser1, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RegisterUser", new object[] {
                        RegisterUser1}, callback, asyncState);
        }
        
        /// <remarks/>
        public RegisterUserResponseType EndRegisterUser(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((RegisterUserResponseType)(results[0]));
        }
        
        /// <remarks/>
        public void RegisterUserAsync(RegisterUserType RegisterUser1) {
            this.RegisterUserAsync(RegisterUser1, null);
        }
        
        /// <remarks/>
        public void RegisterUserAsync(RegisterUserType RegisterUser1, object userState) {
            if ((this.RegisterUserOperationCompleted == null)) {
                this.RegisterUserOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRegisterUserOperationCompleted);
            }
            this.InvokeAsync("RegisterUser", new object[] {
                        RegisterUser1}, this.RegisterUserOperationCompleted, userState);
        }
        
        private void OnRegisterUserOperationCompleted(object arg) {
            if ((this.RegisterUserCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RegisterUserCompleted(this, new RegisterUserCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.brinotra.com/SPFAWS.xsd/RegisterUserVersion", RequestNamespace="http://schemas.brinotra.com/SPFAWS.xsd", ResponseNamespace="http://schemas.brinotra.com/SPFAWS.xsd", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("RegisterUserResponse")]
        public RegisterUserResponseType RegisterUserVersion([System.Xml.Serialization.XmlElementAttribute("RegisterUserVersion")] RegisterUserVersionType RegisterUserVersion1) {
            object[] results = this.Invoke("RegisterUserVersion", new object[] {
                        RegisterUserVersion1});
            return ((RegisterUserResponseType)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginRegisterUserVersion(RegisterUserVersionType RegisterUserVersion1, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RegisterUserVersion", new object[] {
                        RegisterUserVersion1}, callback, asyncState);
        }
        
        /// <remarks/>
        public RegisterUserResponseType EndRegisterUserVersion(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((RegisterUserResponseType)(results[0]));
        }
        
        /// <remarks/>
        public void RegisterUserVersionAsync(RegisterUserVersionType RegisterUserVersion1) {
            this.RegisterUserVersionAsync(RegisterUserVersion1, null);
        }
        
        /// <remarks/>
        public void RegisterUserVersionAsync(RegisterUserVersionType RegisterUserVersion1, object userState) {
            if ((this.RegisterUserVersionOperationCompleted == null)) {
                this.RegisterUserVersionOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRegisterUserVersionOperationCompleted);
            }
            this.InvokeAsync("RegisterUserVersion", new object[] {
                        RegisterUserVersion1}, this.RegisterUserVersionOperationCompleted, userState);
        }
        
        private void OnRegisterUserVersionOperationCompleted(object arg) {
            if ((this.RegisterUserVersionCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RegisterUserVersionCompleted(this, new RegisterUserVersionCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.brinotra.com/SPFAWS.xsd/RegisterUserVersionV4", RequestNamespace="http://schemas.brinotra.com/SPFAWS.xsd", ResponseNamespace="http://schemas.brinotra.com/SPFAWS.xsd", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("RegisterUserResponse")]
        public RegisterUserResponseType RegisterUserVersionV4([System.Xml.Serialization.XmlElementAttribute("RegisterUserVersion")] RegisterUserVersionType RegisterUserVersion1) {
            object[] results = this.Invoke("RegisterUserVersionV4", new object[] {
                        RegisterUserVersion1});
            return ((RegisterUserResponseType)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginRegisterUserVersionV4(RegisterUserVersionType RegisterUserVersion1, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RegisterUserVersionV4", new object[] {
                        RegisterUserVersion1}, callback, asyncState);
        }
        
        /// <remarks/>
        public RegisterUserResponseType EndRegisterUserVersionV4(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((RegisterUserResponseType)(results[0]));
        }
        
        /// <remarks/>
        public void RegisterUserVersionV4Async(RegisterUserVersionType RegisterUserVersion1) {
            this.RegisterUserVersionV4Async(RegisterUserVersion1, null);
        }
        
        /// <remarks/>
        public void RegisterUserVersionV4Async(RegisterUserVersionType RegisterUserVersion1, object userState) {
            if ((this.RegisterUserVersionV4OperationCompleted == null)) {
                this.RegisterUserVersionV4OperationCompleted = new System.Threading.SendOrPostCallback(this.OnRegisterUserVersionV4OperationCompleted);
            }
            this.InvokeAsync("RegisterUserVersionV4", new object[] {
                        RegisterUserVersion1}, this.RegisterUserVersionV4OperationCompleted, userState);
        }
        
        private void OnRegisterUserVersionV4OperationCompleted(object arg) {
            if ((this.RegisterUserVersionV4Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RegisterUserVersionV4Completed(this, new RegisterUserVersionV4CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.brinotra.com/SPFAWS.xsd")]
    public class RegisterUserType {
        
        private string serialNumberField;
        
        private string macAddressField;
        
        /// <remarks/>
        public string SerialNumber {
            get {
                return this.serialNumberField;
            }
            set {
                this.serialNumberField = value;
            }
        }
        
        /// <remarks/>
        public string MacAddress {
            get {
                return this.macAddressField;
            }
            set {
                this.macAddressField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.brinotra.com/SPFAWS.xsd")]
    public class RegisterUserVersionType {
        
        private string serialNumberField;
        
        private string macAddressField;
        
        private string versionField;
        
        /// <remarks/>
        public string SerialNumber {
            get {
                return this.serialNumberField;
            }
            set {
                this.serialNumberField = value;
            }
        }
        
        /// <remarks/>
        public string MacAddress {
            get {
                return this.macAddressField;
            }
            set {
                this.macAddressField = value;
            }
        }
        
        /// <remarks/>
        public string Version {
            get {
                return this.versionField;
            }
            set {
                this.versionField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.brinotra.com/SPFAWS.xsd")]
    public class RegisterUserResponseType {
        
        private byte[] licenseField;
        
        private RegisterUserResponseCodeType responseCodeField;
        
        private string[] productListField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] License {
            get {
                return this.licenseField;
            }
            set {
                this.licenseField = value;
            }
        }
        
        /// <remarks/>
        public RegisterUserResponseCodeType ResponseCode {
            get {
                return this.responseCodeField;
            }
            set {
                this.responseCodeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("ProductList")]
        public string[] ProductList {
            get {
                return this.productListField;
            }
            set {
                this.productListField = value;
            }
        }
    }
}
