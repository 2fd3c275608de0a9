using System.Web.Services;
using System.Web.Services.Protocols;

namespace EvdaTo.ServicioMigracionML {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.5420")]
    public delegate void EjecutarPaqueteCasos2011yNoMigradosCompletedEventHandler(object sender, EjecutarPaqueteCasos2011yNoMigradosCompletedEventArgs e);
        
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.5420")]
    public delegate void EjecutarMigracionProduccionRegPeticionCompletedEventHandler(object sender, EjecutarMigracionProduccionRegPeticionCompletedEventArgs e);
        
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.5420")]
    public delegate void EjecutarMigracionProduccionRegistrarSolPGECompletedEventHandler(object sender, EjecutarMigracionProduccionRegistrarSolPGECompletedEventArgs e);
        
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.5420")]
    public delegate void EjecutarMigracionProduccionOtrasActuacionesCompletedEventHandler(object sender, EjecutarMigracionProduccionOtrasActuacionesCompletedEventArgs e);
        
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.5420")]
    public delegate void EjecutarMigracionProduccionActPostMigracionCompletedEventHandler(object sender, EjecutarMigracionProduccionActPostMigracionCompletedEventArgs e);
        
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.5420")]
    public delegate void EjecutarPremigracionCasosCompletedEventHandler(object sender, EjecutarPremigracionCasosCompletedEventArgs e);
        
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.5420")]
    public delegate void ObtenerErrorCompletedEventHandler(object sender, ObtenerErrorCompletedEventArgs e);
        
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.5420")]
    public delegate void CargueArchivoConValidacionesCompletedEventHandler(object sender, CargueArchivoConValidacionesCompletedEventArgs e);
        
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.5420")]
    public delegate void EjecutarPremigracionInicialesParametrosCompletedEventHandler(object sender, EjecutarPremigracionInicialesParametrosCompletedEventArgs e);
}
