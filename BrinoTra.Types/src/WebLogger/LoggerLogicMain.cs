namespace BrinoTra.Types.WebLogger {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4161.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="LoggerLogicMainSoap", Namespace="http://schemas.brinotra.com/SPFAWS.xsd")]
    public class LoggerLogicMain : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback WriteLogEntryOperationCompleted;
        
        private System.Threading.SendOrPostCallback ReturnLogOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateLogOperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadZipFileInChunksOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteZipFileOperationCompleted;
        
        private System.Threading.SendOrPostCallback ListUploadedFilesOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetFileHashOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;
        
        public LoggerLogicMain() {
            this.Url = global::BrinoTra.Types.Properties.Settings.Default.IxteRo_WebLogger_LoggerLogicMain;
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
        
        public event WriteLogEntryCompletedEventHandler WriteLogEntryCompleted;
        
        public event ReturnLogCompletedEventHandler ReturnLogCompleted;
        
        public event UpdateLogCompletedEventHandler UpdateLogCompleted;
        
        public event UploadZipFileInChunksCompletedEventHandler UploadZipFileInChunksCompleted;
        
        public event DeleteZipFileCompletedEventHandler DeleteZipFileCompleted;
        
        public event ListUploadedFilesCompletedEventHandler ListUploadedFilesCompleted;
        
        public event GetFileHashCompletedEventHandler GetFileHashCompleted;
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.brinotra.com/SPFAWS.xsd/WriteLogEntry", RequestNamespace="http://schemas.brinotra.com/SPFAWS.xsd", ResponseNamespace="http://schemas.brinotra.com/SPFAWS.xsd", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void WriteLogEntry(string message) {
            this.Invoke("WriteLogEntry", new object[] {
                        message});
        }

        public void WriteLogEntryAsync(string message) {
            this.WriteLogEntryAsync(message, null);
        }
        
        public void WriteLogEntryAsync(string message, object userState) {
            if ((this.WriteLogEntryOperationCompleted == null)) {
                this.WriteLogEntryOperationCompleted = new System.Threading.SendOrPostCallback(this.OnWriteLogEntryOperationCompleted);
            }
            this.InvokeAsync("WriteLogEntry", new object[] {
                        message}, this.WriteLogEntryOperationCompleted, userState);
        }

        private void OnWriteLogEntryOperationCompleted(object arg) {
            if ((this.WriteLogEntryCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.WriteLogEntryCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.brinotra.com/SPFAWS.xsd/ReturnLog", RequestNamespace="http://schemas.brinotra.com/SPFAWS.xsd", ResponseNamespace="http://schemas.brinotra.com/SPFAWS.xsd", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string[] ReturnLog() {
            object[] results = this.Invoke("ReturnLog", new object[0]);
            return ((string[])(results[0]));
        }
        
        public void ReturnLogAsync() {
            this.ReturnLogAsync(null);
        }
        
        public void ReturnLogAsync(object userState) {
            if ((this.ReturnLogOperationCompleted == null)) {
                this.ReturnLogOperationCompleted = new System.Threading.SendOrPostCallback(this.OnReturnLogOperationCompleted);
            }
            this.InvokeAsync("ReturnLog", new object[0], this.ReturnLogOperationCompleted, userState);
        }
        
        private void OnReturnLogOperationCompleted(object arg) {
            if ((this.ReturnLogCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ReturnLogCompleted(this, new ReturnLogCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.brinotra.com/SPFAWS.xsd/UpdateLog", RequestNamespace="http://schemas.brinotra.com/SPFAWS.xsd", ResponseNamespace="http://schemas.brinotra.com/SPFAWS.xsd", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void UpdateLog(string message) {
            this.Invoke("UpdateLog", new object[] {
                        message});
        }
        
        public void UpdateLogAsync(string message) {
            this.UpdateLogAsync(message, null);
        }
        
        public void UpdateLogAsync(string message, object userState) {
            if ((this.UpdateLogOperationCompleted == null)) {
                this.UpdateLogOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateLogOperationCompleted);
            }
            this.InvokeAsync("UpdateLog", new object[] {
                        message}, this.UpdateLogOperationCompleted, userState);
        }
        
        private void OnUpdateLogOperationCompleted(object arg) {
            if ((this.UpdateLogCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UpdateLogCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.brinotra.com/SPFAWS.xsd/UploadZipFileInChunks", RequestNamespace="http://schemas.brinotra.com/SPFAWS.xsd", ResponseNamespace="http://schemas.brinotra.com/SPFAWS.xsd", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public FileUploadStatus UploadZipFileInChunks([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] fileChunk, string fileName, int chunksRemaining, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] chunkHash) {
            object[] results = this.Invoke("UploadZipFileInChunks", new object[] {
                        fileChunk,
                        fileName,
                        chunksRemaining,
                        chunkHash});
            return ((FileUploadStatus)(results[0]));
        }
        
        public void UploadZipFileInChunksAsync(byte[] fileChunk, string fileName, int chunksRemaining, byte[] chunkHash) {
            this.UploadZipFileInChunksAsync(fileChunk, fileName, chunksRemaining, chunkHash, null);
        }
        
        public void UploadZipFileInChunksAsync(byte[] fileChunk, string fileName, int chunksRemaining, byte[] chunkHash, object userState) {
            if ((this.UploadZipFileInChunksOperationCompleted == null)) {
                this.UploadZipFileInChunksOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUploadZipFileInChunksOperationCompleted);
            }
            this.InvokeAsync("UploadZipFileInChunks", new object[] {
                        fileChunk,
                        fileName,
                        chunksRemaining,
                        chunkHash}, this.UploadZipFileInChunksOperationCompleted, userState);
        }
        
        private void OnUploadZipFileInChunksOperationCompleted(object arg) {
            if ((this.UploadZipFileInChunksCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UploadZipFileInChunksCompleted(this, new UploadZipFileInChunksCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.brinotra.com/SPFAWS.xsd/DeleteZipFile", RequestNamespace="http://schemas.brinotra.com/SPFAWS.xsd", ResponseNamespace="http://schemas.brinotra.com/SPFAWS.xsd", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public FileDeleteStatus DeleteZipFile(string fileName) {
            object[] results = this.Invoke("DeleteZipFile", new object[] {
                        fileName});
            return ((FileDeleteStatus)(results[0]));
        }
        
        public void DeleteZipFileAsync(string fileName) {
            this.DeleteZipFileAsync(fileName, null);
        }
        
        public void DeleteZipFileAsync(string fileName, object userState) {
            if ((this.DeleteZipFileOperationCompleted == null)) {
                this.DeleteZipFileOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeleteZipFileOperationCompleted);
            }
            this.InvokeAsync("DeleteZipFile", new object[] {
                        fileName}, this.DeleteZipFileOperationCompleted, userState);
        }
        
        private void OnDeleteZipFileOperationCompleted(object arg) {
            if ((this.DeleteZipFileCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.DeleteZipFileCompleted(this, new DeleteZipFileCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.brinotra.com/SPFAWS.xsd/ListUploadedFiles", RequestNamespace="http://schemas.brinotra.com/SPFAWS.xsd", ResponseNamespace="http://schemas.brinotra.com/SPFAWS.xsd", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string[] ListUploadedFiles() {
            object[] results = this.Invoke("ListUploadedFiles", new object[0]);
            return ((string[])(results[0]));
        }
        
        public void ListUploadedFilesAsync() {
            this.ListUploadedFilesAsync(null);
        }
        
        public void ListUploadedFilesAsync(object userState) {
            if ((this.ListUploadedFilesOperationCompleted == null)) {
                this.ListUploadedFilesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnListUploadedFilesOperationCompleted);
            }
            this.InvokeAsync("ListUploadedFiles", new object[0], this.ListUploadedFilesOperationCompleted, userState);
        }
        
        private void OnListUploadedFilesOperationCompleted(object arg) {
            if ((this.ListUploadedFilesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ListUploadedFilesCompleted(this, new ListUploadedFilesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.brinotra.com/SPFAWS.xsd/GetFileHash", RequestNamespace="http://schemas.brinotra.com/SPFAWS.xsd", ResponseNamespace="http://schemas.brinotra.com/SPFAWS.xsd", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] GetFileHash(string fileName) {
            object[] results = this.Invoke("GetFileHash", new object[] {
                        fileName});
            return ((byte[])(results[0]));
        }
        
        public void GetFileHashAsync(string fileName) {
            this.GetFileHashAsync(fileName, null);
        }
        
        public void GetFileHashAsync(string fileName, object userState) {
            if ((this.GetFileHashOperationCompleted == null)) {
                this.GetFileHashOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetFileHashOperationCompleted);
            }
            this.InvokeAsync("GetFileHash", new object[] {
                        fileName}, this.GetFileHashOperationCompleted, userState);
        }
        
        private void OnGetFileHashOperationCompleted(object arg) {
            if ((this.GetFileHashCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetFileHashCompleted(this, new GetFileHashCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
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

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4161.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ReturnLogCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal ReturnLogCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public string[] Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string[])(this.results[0]));
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4161.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class UploadZipFileInChunksCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal UploadZipFileInChunksCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public FileUploadStatus Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((FileUploadStatus)(this.results[0]));
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4161.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class DeleteZipFileCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal DeleteZipFileCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public FileDeleteStatus Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((FileDeleteStatus)(this.results[0]));
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4161.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ListUploadedFilesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal ListUploadedFilesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public string[] Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string[])(this.results[0]));
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4161.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class GetFileHashCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal GetFileHashCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public byte[] Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((byte[])(this.results[0]));
            }
        }
    }
}
