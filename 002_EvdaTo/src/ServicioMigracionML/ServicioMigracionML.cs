/*
 * Calls the migration SOAP web service. Each public method of the proxy sends one synchronous
 * request through SoapHttpClientProtocol.Invoke and hands back the string that the service
 * returns. Operations with a usuario argument send it as their only parameter, and the others send
 * an empty body. Each CompletedEventArgs class holds the result array of one operation's
 * asynchronous completion and exposes it through Result, which throws when the call failed or was
 * cancelled.
 */
namespace EvdaTo.ServicioMigracionML {
    using System.ComponentModel;
    using System.Web.Services;
    using System.Web.Services.Protocols;

    /// <summary>Client of the migration web service (SOAP); its address is the appSetting "ServicioMigracionML.ServicioMigracionML".</summary>
    [WebServiceBinding(Name = "ServicioMigracionMLSoap", Namespace = "http://tempuri.org/")]
    public partial class ServicioMigracionML : SoapHttpClientProtocol {

        public ServicioMigracionML() {
            // AppSettings gives null for a missing key, which leaves Url null. The key is read
            // only once, so a changed setting reaches only proxies built afterwards.
            this.Url = System.Configuration.ConfigurationManager.AppSettings["ServicioMigracionML.ServicioMigracionML"];
        }

        /// <summary>
        /// The attribute supplies the SOAPAction header and the namespaces. Literal use with
        /// Wrapped style places the parameters as children of one element named after the
        /// operation, and the response is shaped the same way.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/CargueArchivoConValidaciones", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string CargueArchivoConValidaciones() {
            // Invoke looks up this method's attribute by the name string, so the string must stay
            // equal to the C# method name. The object array lists the parameters in order and is
            // empty for this operation.
            object[] results = this.Invoke("CargueArchivoConValidaciones", new object[] {});
            // The response carries one return value, at index 0, which is cast to string.
            return ((string)(results[0]));
        }

        [SoapDocumentMethod("http://tempuri.org/EjecutarPaqueteCasos2011yNoMigrados", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string EjecutarPaqueteCasos2011yNoMigrados() {
            // Sends an empty request and blocks until the service answers or the proxy's Timeout
            // elapses.
            object[] results = this.Invoke("EjecutarPaqueteCasos2011yNoMigrados", new object[] {});
            return ((string)(results[0]));
        }

        [SoapDocumentMethod("http://tempuri.org/EjecutarMigracionProduccionRegPeticion", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string EjecutarMigracionProduccionRegPeticion(string usuario) {
            // usuario is passed on unchecked, null included, as the operation's single parameter.
            object[] results = this.Invoke("EjecutarMigracionProduccionRegPeticion", new object[] {usuario});
            return ((string)(results[0]));
        }

        [SoapDocumentMethod("http://tempuri.org/EjecutarMigracionProduccionRegistrarSolPGE", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string EjecutarMigracionProduccionRegistrarSolPGE(string usuario) {
            // This call has the same shape as the one above: one usuario parameter and one string
            // back. A SOAP fault from the service surfaces here as a SoapException.
            object[] results = this.Invoke("EjecutarMigracionProduccionRegistrarSolPGE", new object[] {usuario});
            return ((string)(results[0]));
        }

        [SoapDocumentMethod("http://tempuri.org/EjecutarMigracionProduccionOtrasActuaciones", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string EjecutarMigracionProduccionOtrasActuaciones(string usuario) {
            // Like every method of this proxy, this blocks the calling thread for the whole remote
            // call.
            object[] results = this.Invoke("EjecutarMigracionProduccionOtrasActuaciones", new object[] {usuario});
            return ((string)(results[0]));
        }

        [SoapDocumentMethod("http://tempuri.org/EjecutarMigracionProduccionActPostMigracion", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string EjecutarMigracionProduccionActPostMigracion(string usuario) {
            // Only the operation name differs from the neighbouring methods, so the name string
            // and the SOAPAction above must both name this operation.
            object[] results = this.Invoke("EjecutarMigracionProduccionActPostMigracion", new object[] {usuario});
            return ((string)(results[0]));
        }

        [SoapDocumentMethod("http://tempuri.org/EjecutarPremigracionInicialesParametros", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string EjecutarPremigracionInicialesParametros() {
            // With no parameters, the request body holds only the empty wrapper element.
            object[] results = this.Invoke("EjecutarPremigracionInicialesParametros", new object[] {});
            return ((string)(results[0]));
        }

        [SoapDocumentMethod("http://tempuri.org/EjecutarPremigracionCasos", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string EjecutarPremigracionCasos(string usuario) {
            // Takes usuario like the production steps. A failed HTTP request throws WebException
            // from Invoke rather than returning a string.
            object[] results = this.Invoke("EjecutarPremigracionCasos", new object[] {usuario});
            return ((string)(results[0]));
        }

        [SoapDocumentMethod("http://tempuri.org/ObtenerError", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string ObtenerError() {
            // Takes no arguments, so what it returns is decided entirely by the service.
            object[] results = this.Invoke("ObtenerError", new object[] {});
            return ((string)(results[0]));
        }
    }

    public partial class CargueArchivoConValidacionesCompletedEventArgs : AsyncCompletedEventArgs {
        /// <summary>
        /// Raw result array of one completed asynchronous call, with the operation's return value
        /// at index 0.
        /// </summary>
        private object[] results;

        /// <summary>
        /// Internal, so only this assembly creates it. The exception, cancelled and userState
        /// arguments go to AsyncCompletedEventArgs, which Result consults.
        /// </summary>
        internal CargueArchivoConValidacionesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                // Throws a TargetInvocationException wrapping Error when the call failed, or an
                // InvalidOperationException when it was cancelled, so results[0] is read only
                // after a success.
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    public partial class EjecutarPaqueteCasos2011yNoMigradosCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;

        internal EjecutarPaqueteCasos2011yNoMigradosCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                // Follows the same rule as CargueArchivoConValidaciones: check for failure or
                // cancellation first, then cast the single returned value.
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    public partial class EjecutarMigracionProduccionRegPeticionCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;

        internal EjecutarMigracionProduccionRegPeticionCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                // Each read of Result repeats the check, so a failed call throws every time Result
                // is read.
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    public partial class EjecutarMigracionProduccionRegistrarSolPGECompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;

        internal EjecutarMigracionProduccionRegistrarSolPGECompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                // Holds the string the RegistrarSolPGE operation returned; reading it succeeds
                // only when Error is null and Cancelled is false.
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    public partial class EjecutarMigracionProduccionOtrasActuacionesCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;

        internal EjecutarMigracionProduccionOtrasActuacionesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                // userState, kept by the base class, lets a caller tell apart several pending
                // calls of this operation; Result itself ignores it.
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    public partial class EjecutarMigracionProduccionActPostMigracionCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;

        internal EjecutarMigracionProduccionActPostMigracionCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            // The array passed to the constructor is kept by reference and is not copied.
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    public partial class EjecutarPremigracionInicialesParametrosCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;

        internal EjecutarPremigracionInicialesParametrosCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                // As with the other Result properties, the cast fails with an InvalidCastException
                // if index 0 holds something other than a string or null.
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    public partial class EjecutarPremigracionCasosCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;

        internal EjecutarPremigracionCasosCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                // Throws for failure or cancellation before it touches results.
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    public partial class ObtenerErrorCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;

        internal ObtenerErrorCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                // Returns the string that ObtenerError produced on the service, after the same
                // failure and cancellation check.
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
}
