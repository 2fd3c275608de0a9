-- SIM production database (DwCalmeviaSimProduccion).
SET search_path TO DwCalmeviaSimProduccion, public;

-- Branch tree: sede nacional, regionales and their centros zonales.
CREATE TABLE GN_ARBOL (
    EMP_CODI integer NOT NULL DEFAULT 1,
    ARB_CONT integer PRIMARY KEY,
    ARB_CODI varchar(20) NOT NULL,
    ARB_NOMB varchar(100) NOT NULL,   -- name of the node (centro zonal)
    ARB_NO01 varchar(100),            -- name of its regional
    ARB_NI01 integer,                 -- regional node
    ARB_NI02 integer,                 -- centro zonal node
    ARB_NI03 integer,
    ARB_MOVI char(1) NOT NULL DEFAULT 'S',
    TAR_CODI integer NOT NULL DEFAULT 1
);

CREATE TABLE GenPerfil (
    fechaAuditoria timestamp NOT NULL DEFAULT LOCALTIMESTAMP,
    usuarioAuditoria varchar(50) NOT NULL DEFAULT 'Admin',
    tipoAuditoria char(1) NOT NULL DEFAULT 'I',
    idGenPerfil bigint PRIMARY KEY,
    codigoPerfil varchar(20) NOT NULL,
    nombrePerfil varchar(100) NOT NULL,
    tipoPerfil varchar(20) NOT NULL DEFAULT 'U',
    descripcion varchar(300) NOT NULL DEFAULT ''
);

CREATE TABLE GenUsuario (
    idGenUsuario bigint PRIMARY KEY,
    codigoUsuario varchar(50) NOT NULL UNIQUE,
    nombresUsuario varchar(150) NOT NULL,
    clave varchar(50) NOT NULL,        -- MD5 hex of codigoUsuario + password
    estado char(1) NOT NULL DEFAULT 'A',
    EMP_CODI integer NOT NULL DEFAULT 1,
    ARB_SUCU integer NOT NULL REFERENCES GN_ARBOL (ARB_CONT),
    idGenPerfil bigint NOT NULL REFERENCES GenPerfil (idGenPerfil),
    idGenPersona bigint,
    idProProfesional bigint
);

CREATE TABLE GenPrograma (
    idGenPrograma bigint PRIMARY KEY,
    codigoPrograma varchar(50) NOT NULL,
    nombrePrograma varchar(150) NOT NULL,
    descripcion varchar(300) NOT NULL DEFAULT '',
    tipoPrograma varchar(20) NOT NULL DEFAULT 'P',
    opcionDefecto char(1) NOT NULL DEFAULT 'N',
    generaLog char(1) NOT NULL DEFAULT 'N'
);

CREATE TABLE GenPermiso (
    fechaAuditoria timestamp NOT NULL DEFAULT LOCALTIMESTAMP,
    usuarioAuditoria varchar(50) NOT NULL DEFAULT 'Admin',
    tipoAuditoria char(1) NOT NULL DEFAULT 'I',
    idGenPermiso bigint PRIMARY KEY,
    idGenPrograma bigint NOT NULL REFERENCES GenPrograma (idGenPrograma),
    idGenPerfil bigint NOT NULL REFERENCES GenPerfil (idGenPerfil),
    esModificado integer NOT NULL DEFAULT 0,
    permiteInsertar char(1) NOT NULL DEFAULT 'S',
    permiteModificar char(1) NOT NULL DEFAULT 'S',
    permiteConsultar char(1) NOT NULL DEFAULT 'S',
    permiteEliminar char(1) NOT NULL DEFAULT 'N'
);

CREATE VIEW VGenPermiso AS
SELECT p.idGenPermiso, p.idGenPrograma, g.codigoPrograma, g.nombrePrograma, p.idGenPerfil, f.codigoPerfil, f.nombrePerfil, p.esModificado
FROM GenPermiso p JOIN GenPrograma g ON g.idGenPrograma = p.idGenPrograma JOIN GenPerfil f ON f.idGenPerfil = p.idGenPerfil;

-- ARB_CODI: the regional's two digits first; TAR_CODI 2 marks a centro zonal (a branch that registers).
INSERT INTO GN_ARBOL (ARB_CONT, ARB_CODI, ARB_NOMB, ARB_NO01, ARB_NI01, ARB_NI02, TAR_CODI) VALUES
 (1,   '0',     'SEDE NACIONAL',               'SEDE NACIONAL',      1,   NULL, 0),
 (100, '11',    'REGIONAL BOGOTA',             'REGIONAL BOGOTA',    100, NULL, 1),
 (101, '11001', 'CENTRO ZONAL USAQUEN',        'REGIONAL BOGOTA',    100, 101,  2),
 (102, '11002', 'CENTRO ZONAL KENNEDY',        'REGIONAL BOGOTA',    100, 102,  2),
 (200, '05',    'REGIONAL ANTIOQUIA',          'REGIONAL ANTIOQUIA', 200, NULL, 1),
 (201, '05001', 'CENTRO ZONAL MEDELLIN NORTE', 'REGIONAL ANTIOQUIA', 200, 201,  2);

INSERT INTO GenPerfil (idGenPerfil, codigoPerfil, nombrePerfil) VALUES
 (1, 'ADMIN', 'Administrador'),
 (2, 'DEFEN', 'Defensor de familia'),
 (3, 'CoordCenZon', 'Coordinador de centro zonal');

-- Document types; the DocsBen appSetting chooses those offered for beneficiaries.
CREATE TABLE GN_TIPDO (
    TIP_CODI integer PRIMARY KEY,
    TIP_NOMB varchar(100) NOT NULL,
    TIP_ABRE varchar(10) NOT NULL
);

INSERT INTO GN_TIPDO (TIP_CODI, TIP_NOMB, TIP_ABRE) VALUES
 (1, 'Cédula de ciudadanía', 'CC'), (2, 'Tarjeta de identidad', 'TI'), (12, 'Registro civil', 'RC'),
 (4, 'Cédula de extranjería', 'CE'), (5, 'Pasaporte', 'PA'), (10, 'NUIP', 'NUIP'), (7, 'Sin documento', 'SD'), (8, 'NIT', 'NIT'),
 (9, 'Permiso especial de permanencia', 'PEP');

CREATE TABLE GenPersona (
    idGenPersona bigint PRIMARY KEY,
    TIP_CODI integer NOT NULL REFERENCES GN_TIPDO (TIP_CODI),
    numeroDocIdentificacion varchar(30) NOT NULL,
    primerNombre varchar(60) NOT NULL,
    segundoNombre varchar(60) NOT NULL DEFAULT '',
    primerApellido varchar(60) NOT NULL,
    segundoApellido varchar(60) NOT NULL DEFAULT '',
    direccionResidencia varchar(150) NOT NULL DEFAULT '',
    telefonoResidencia varchar(30) NOT NULL DEFAULT '',
    sexo char(1) NOT NULL DEFAULT 'F',
    fechaNacimiento timestamp
);

-- estado: 'A' active, 'I' inactive (unified into another beneficiary).
CREATE TABLE BenBeneficiario (
    idBenBeneficiario bigint PRIMARY KEY,
    idGenPersona bigint NOT NULL REFERENCES GenPersona (idGenPersona),
    EMP_CODI integer NOT NULL DEFAULT 1,
    ARB_SUCU integer NOT NULL REFERENCES GN_ARBOL (ARB_CONT),
    numeroHistoriaBeneficiario varchar(30) NOT NULL DEFAULT '',
    estado char(1) NOT NULL DEFAULT 'A',
    usuarioAuditoria varchar(50) NOT NULL DEFAULT 'Admin',
    fechaCreacion timestamp NOT NULL DEFAULT LOCALTIMESTAMP,
    fechaAuditoria timestamp NOT NULL DEFAULT LOCALTIMESTAMP
);

-- Petitions (casos) of a person.
CREATE TABLE BenCaso (
    idBenCaso bigint PRIMARY KEY,
    codigoCaso varchar(30) NOT NULL,
    idGenPersona bigint REFERENCES GenPersona (idGenPersona),   -- the affected person; NULL once unlinked
    idAcpEstado bigint,
    fechaRegistro timestamp NOT NULL DEFAULT LOCALTIMESTAMP,
    fechaUltimaActuacion timestamp,
    IDPROPROFESIONAL bigint,
    idProfesional_Reportado_en bigint,       -- 0 or NULL: no registering professional
    ARB_CONT_REPORTADO_EN integer,
    ARB_CONT_DIRECCIONADO_A integer,
    idProProfesionalDirecciono bigint,
    UsuarioAuditoria varchar(50) NOT NULL DEFAULT 'Admin',
    fechaauditoria timestamp NOT NULL DEFAULT LOCALTIMESTAMP,
    TipoAuditoria char(1) NOT NULL DEFAULT 'I',
    tipoPeticion varchar(100) NOT NULL DEFAULT 'Restablecimiento de derechos'
);

-- Unifies two beneficiaries: the petitions of the leaving one move to the one that stays,
-- and the leaving one becomes inactive. Tipovalidacion is the role of who asks (1000, 1001, 1002).
CREATE FUNCTION UnionBeneficiario(id_beneficiarioqueda bigint, id_beneficiariosale bigint, Tipovalidacion varchar,
                                  INOUT mensajesalida varchar DEFAULT NULL)
LANGUAGE plpgsql AS $$
DECLARE
    queda BenBeneficiario;
    sale BenBeneficiario;
BEGIN
    SELECT * INTO queda FROM BenBeneficiario WHERE idBenBeneficiario = id_beneficiarioqueda;
    SELECT * INTO sale FROM BenBeneficiario WHERE idBenBeneficiario = id_beneficiariosale;
    IF queda.idBenBeneficiario IS NULL OR sale.idBenBeneficiario IS NULL THEN
        mensajesalida := 'NO EXISTE UNO DE LOS BENEFICIARIOS A UNIFICAR';
    ELSIF queda.idBenBeneficiario = sale.idBenBeneficiario OR queda.idGenPersona = sale.idGenPersona THEN
        mensajesalida := 'LOS BENEFICIARIOS SON EL MISMO, NO HAY NADA QUE UNIFICAR';
    ELSIF sale.estado = 'I' OR queda.estado = 'I' THEN
        mensajesalida := 'UNO DE LOS BENEFICIARIOS YA SE ENCUENTRA INACTIVO';
    ELSE
        UPDATE BenCaso SET idGenPersona = queda.idGenPersona, fechaauditoria = LOCALTIMESTAMP WHERE idGenPersona = sale.idGenPersona;
        UPDATE BenBeneficiario SET estado = 'I', usuarioAuditoria = 'Unificacion ' || Tipovalidacion, fechaAuditoria = LOCALTIMESTAMP
         WHERE idBenBeneficiario = sale.idBenBeneficiario;
        mensajesalida := 'BENEFICIARIO UNIFICADO SATISFACTORIAMENTE';
    END IF;
END $$;

-- Branches that register petitions and actuaciones.
CREATE VIEW VGenSucursales AS
SELECT ARB_CONT, ARB_CODI, ARB_NOMB, ARB_NO01, ARB_NI01 FROM GN_ARBOL WHERE TAR_CODI = 2;

CREATE TABLE ProProfesional (
    idProProfesional bigint PRIMARY KEY,
    idGenPersona bigint REFERENCES GenPersona (idGenPersona),
    ARB_CONT integer REFERENCES GN_ARBOL (ARB_CONT),
    estado char(1) NOT NULL DEFAULT 'A'
);

-- States of petitions and actuaciones; the heavier state wins when recalculating.
CREATE TABLE AcpEstado (
    idAcpEstado bigint PRIMARY KEY,
    nombreEstado varchar(100) NOT NULL,
    pesoEstado integer NOT NULL
);

INSERT INTO AcpEstado (idAcpEstado, nombreEstado, pesoEstado) VALUES
 (121281787192185, 'Registrada', 1), (121281787192186, 'En trámite', 2), (121281787192187, 'Direccionada', 3),
 (121281795601556, 'Cerrada', 9), (121281795601557, 'Anulada', 10);

-- indActuacionCambioEstado 'N': the actuación sets the state whatever its weight.
CREATE TABLE AcpTipoActuacion (
    fechaAuditoria timestamp NOT NULL DEFAULT LOCALTIMESTAMP,
    usuarioAuditoria varchar(50) NOT NULL DEFAULT 'Admin',
    tipoAuditoria char(1) NOT NULL DEFAULT 'I',
    idAcpTipoActuacion bigint PRIMARY KEY,
    idAcpClaseActuacion bigint NOT NULL DEFAULT 1,
    idAcpEstado bigint REFERENCES AcpEstado (idAcpEstado),
    idAcpPlantilla bigint NOT NULL DEFAULT 0,
    IdBenActividadAreaDerecho bigint NOT NULL DEFAULT 0,
    idAcpTipoActuacionPre bigint NOT NULL DEFAULT 0,
    codigoTipoActuacion varchar(20) NOT NULL,
    nombreTipoActuacion varchar(150) NOT NULL,
    descripcion varchar(300) NOT NULL DEFAULT '',
    indActivo char(1) NOT NULL DEFAULT 'S',
    indActuacionCambioEstado char(1) NOT NULL DEFAULT 'S',
    actuacionReplica char(1) NOT NULL DEFAULT 'N',
    plantillaObligatoria char(1) NOT NULL DEFAULT 'N',
    conteoNumeroActuaciones char(1) NOT NULL DEFAULT 'N',
    numeroActuacionesPermitidas integer NOT NULL DEFAULT 0,
    respetaEstado char(1) NOT NULL DEFAULT 'S',
    seguimiento char(1) NOT NULL DEFAULT 'N'
);

INSERT INTO AcpTipoActuacion (idAcpTipoActuacion, codigoTipoActuacion, nombreTipoActuacion, idAcpEstado, indActuacionCambioEstado) VALUES
 (121390025714085, 'AAC-001', 'Registro de la petición',    121281787192185, 'S'),
 (100000002, 'AAC-002', 'Valoración inicial',         121281787192186, 'S'),
 (121281828348457, 'AAC-003', 'Direccionamiento',           121281787192187, 'S'),
 (100000005, 'AAC-005', 'Registro migrado',           121281787192185, 'S'),
 (121281887053114, 'AAC-009', 'Cierre de la petición',      121281795601556, 'S'),
 (100000010, 'AAC-010', 'Anulación de la petición',   121281795601557, 'S'),
 (100000011, 'AAC-011', 'Reapertura de la petición',  121281787192186, 'N');

CREATE TABLE AcpActuacion (
    fechaAuditoria timestamp NOT NULL DEFAULT LOCALTIMESTAMP,
    usuarioAuditoria varchar(50) NOT NULL DEFAULT 'Admin',
    tipoAuditoria char(1) NOT NULL DEFAULT 'I',
    idAcpActuacion bigint PRIMARY KEY,
    idBenCaso bigint NOT NULL REFERENCES BenCaso (idBenCaso),
    idAcpEstado bigint REFERENCES AcpEstado (idAcpEstado),
    idProProfesional bigint REFERENCES ProProfesional (idProProfesional),
    idAcpTipoActuacion bigint NOT NULL REFERENCES AcpTipoActuacion (idAcpTipoActuacion),
    EMP_CODI integer NOT NULL DEFAULT 1,
    ARB_SUCU integer REFERENCES GN_ARBOL (ARB_CONT),
    descripcion varchar(500),
    fechaActuacion timestamp NOT NULL DEFAULT LOCALTIMESTAMP,
    comentarios varchar(1000),
    documentoAsociado varchar(200),
    fechaTranscripcion timestamp,
    indAplicado char(1) DEFAULT 'S',
    hora varchar(10),
    claseActuacion varchar(20),
    profesionalDirecciona varchar(200)
);

-- Types of actuación that the system registers by itself.
CREATE TABLE GenActuacionesAutomaticas (
    idGenActuacionAutomatica bigint PRIMARY KEY,
    idAcpTipoActuacion bigint NOT NULL REFERENCES AcpTipoActuacion (idAcpTipoActuacion)
);

INSERT INTO GenActuacionesAutomaticas (idGenActuacionAutomatica, idAcpTipoActuacion) VALUES (1, 121390025714085), (2, 100000005);

CREATE TABLE AcpValorAtributoActuacion (
    idAcpValorAtributoActuacion bigint PRIMARY KEY,
    idAcpAtributo bigint NOT NULL,
    idAcpActuacion bigint NOT NULL,
    idBenCaso bigint NOT NULL,
    valor varchar(1000),
    fechaAuditoria timestamp NOT NULL DEFAULT LOCALTIMESTAMP,
    usuarioAuditoria varchar(50) NOT NULL DEFAULT 'Admin',
    tipoAuditoria char(1) NOT NULL DEFAULT 'I'
);

CREATE TABLE AcpInvolucrado (
    idAcpInvolucrado bigint PRIMARY KEY,
    idAcpActuacion bigint NOT NULL,
    idGenPersona bigint NOT NULL,
    fechaAuditoria timestamp NOT NULL DEFAULT LOCALTIMESTAMP,
    usuarioAuditoria varchar(50) NOT NULL DEFAULT 'Admin',
    tipoAuditoria char(1) NOT NULL DEFAULT 'I'
);

CREATE TABLE AcpDetalleActuacionGrupal (
    fechaAuditoria timestamp NOT NULL DEFAULT LOCALTIMESTAMP,
    usuarioAuditoria varchar(50) NOT NULL DEFAULT 'Admin',
    tipoAuditoria char(1) NOT NULL DEFAULT 'I',
    idAcpDetalleActuacionGrupal bigint PRIMARY KEY,
    idAcpActuacion bigint NOT NULL,
    idBenCasoGrupal bigint NOT NULL
);

-- Petitions with their beneficiary; dates as MM/DD/YYYY text, as the code converts them.
CREATE VIEW VwBenPeticion AS
SELECT c.idBenCaso AS IdCaso, c.codigoCaso AS NumeroPeticion, b.idBenBeneficiario AS IdBeneficiario, p.idGenPersona AS IdGenPersona,
       p.numeroDocIdentificacion AS NumeroDocumento,
       p.primerNombre || ' ' || p.segundoNombre || ' ' || p.primerApellido || ' ' || p.segundoApellido AS NombreBeneficiario,
       t.TIP_ABRE AS TipoIdentificacion, c.UsuarioAuditoria AS usuarioAuditoriaPeticion, b.usuarioAuditoria AS usuarioAuditoriaBen,
       to_char(c.fechaRegistro, 'MM/DD/YYYY') AS fechaRegistroPeticion, to_char(b.fechaCreacion, 'MM/DD/YYYY') AS fechaCreacion,
       t.TIP_CODI, c.tipoPeticion AS nombreTipoPeticion, e.nombreEstado, to_char(p.fechaNacimiento, 'MM/DD/YYYY') AS fechaNacimiento,
       b.numeroHistoriaBeneficiario, a.ARB_NOMB, b.fechaAuditoria AS fechaAuditoriaBen, p.sexo
FROM BenCaso c
JOIN GenPersona p ON p.idGenPersona = c.idGenPersona
JOIN BenBeneficiario b ON b.idGenPersona = p.idGenPersona
JOIN GN_TIPDO t ON t.TIP_CODI = p.TIP_CODI
LEFT JOIN AcpEstado e ON e.idAcpEstado = c.idAcpEstado
LEFT JOIN GN_ARBOL a ON a.ARB_CONT = b.ARB_SUCU;

-- Changes the registration date of a petition (and of its registration actuación); returns the petitions changed.
CREATE FUNCTION sp_ActualizarFechaRegPeticion(fechaRegPet timestamp, idBenCaso bigint, CodigoCaso varchar, idBen bigint, usuario varchar)
RETURNS integer LANGUAGE plpgsql AS $$
DECLARE cambiadas integer;
BEGIN
    UPDATE BenCaso c SET fechaRegistro = fechaRegPet, UsuarioAuditoria = usuario, fechaauditoria = LOCALTIMESTAMP, TipoAuditoria = 'M'
     WHERE c.idBenCaso = sp_ActualizarFechaRegPeticion.idBenCaso AND c.codigoCaso = sp_ActualizarFechaRegPeticion.CodigoCaso
       AND EXISTS (SELECT 1 FROM BenBeneficiario b WHERE b.idBenBeneficiario = idBen AND b.idGenPersona = c.idGenPersona);
    GET DIAGNOSTICS cambiadas = ROW_COUNT;
    UPDATE AcpActuacion a SET fechaActuacion = fechaRegPet, usuarioAuditoria = usuario, fechaAuditoria = LOCALTIMESTAMP, tipoAuditoria = 'M'
     WHERE a.idBenCaso = sp_ActualizarFechaRegPeticion.idBenCaso AND cambiadas > 0
       AND a.idAcpTipoActuacion IN (SELECT idAcpTipoActuacion FROM AcpTipoActuacion WHERE codigoTipoActuacion = 'AAC-001');
    RETURN cambiadas;
END $$;

-- Templates of actuaciones: a template has folders, a folder attributes, an attribute its allowed values.
CREATE TABLE AcpPlantilla (
    fechaAuditoria timestamp NOT NULL DEFAULT LOCALTIMESTAMP, usuarioAuditoria varchar(50) NOT NULL DEFAULT 'Admin', tipoAuditoria char(1) NOT NULL DEFAULT 'I',
    IdAcpPlantilla bigint PRIMARY KEY,
    NombrePlantilla varchar(150) NOT NULL,
    clase varchar(50) NOT NULL DEFAULT '',
    descripcion varchar(300) NOT NULL DEFAULT ''
);

CREATE TABLE AcpCarpeta (
    fechaAuditoria timestamp NOT NULL DEFAULT LOCALTIMESTAMP, usuarioAuditoria varchar(50) NOT NULL DEFAULT 'Admin', tipoAuditoria char(1) NOT NULL DEFAULT 'I',
    idAcpCarpeta bigint PRIMARY KEY,
    nombreCarpeta varchar(150) NOT NULL,
    idAcpPlantilla bigint NOT NULL REFERENCES AcpPlantilla (IdAcpPlantilla)
);

CREATE TABLE AcpAtributo (
    fechaAuditoria timestamp NOT NULL DEFAULT LOCALTIMESTAMP, usuarioAuditoria varchar(50) NOT NULL DEFAULT 'Admin', tipoAuditoria char(1) NOT NULL DEFAULT 'I',
    idAcpAtributo bigint PRIMARY KEY,
    idAcpCarpeta bigint NOT NULL REFERENCES AcpCarpeta (idAcpCarpeta),
    nombreAtributo varchar(150) NOT NULL,
    tipoDato varchar(20) NOT NULL DEFAULT 'T',
    obligatorio char(1) NOT NULL DEFAULT 'N',
    rangoInferior varchar(50) NOT NULL DEFAULT '',
    rangoSuperior varchar(50) NOT NULL DEFAULT ''
);

CREATE TABLE AcpValorPermitidoLista (
    idAcpValorPermitidoLista bigint PRIMARY KEY,
    idAcpAtributo bigint NOT NULL REFERENCES AcpAtributo (idAcpAtributo),
    valorInterno varchar(50) NOT NULL,
    nombreValorPermitidoLista varchar(150) NOT NULL,
    fechaAuditoria timestamp NOT NULL DEFAULT LOCALTIMESTAMP, usuarioAuditoria varchar(50) NOT NULL DEFAULT 'Admin', tipoAuditoria char(1) NOT NULL DEFAULT 'I'
);

-- Actuaciones registered by themselves after another (hija after padre).
CREATE TABLE AcpActuacionAutomatica (
    idAcpActuacionAutomatica bigint PRIMARY KEY,
    idAcpTipoActuacionPadre bigint NOT NULL,
    idAcpTipoActuacionHija bigint NOT NULL,
    fechaAuditoria timestamp NOT NULL DEFAULT LOCALTIMESTAMP, usuarioAuditoria varchar(50) NOT NULL DEFAULT 'Admin', tipoAuditoria char(1) NOT NULL DEFAULT 'I'
);

-- Professional profiles and the actuaciones each may register.
CREATE TABLE ProPerfilProfesional (
    fechaAuditoria timestamp NOT NULL DEFAULT LOCALTIMESTAMP, usuarioAuditoria varchar(50) NOT NULL DEFAULT 'Admin', tipoAuditoria char(1) NOT NULL DEFAULT 'I',
    idProPerfilProfesional bigint PRIMARY KEY,
    codigoPerfilProfesional varchar(30) NOT NULL,
    nombrePerfilProfesional varchar(150) NOT NULL,
    descripcionPerfil varchar(300) NOT NULL DEFAULT ''
);

CREATE TABLE ProTipoActuacionAutorizada (
    fechaAuditoria timestamp NOT NULL DEFAULT LOCALTIMESTAMP, usuarioAuditoria varchar(50) NOT NULL DEFAULT 'Admin', tipoAuditoria char(1) NOT NULL DEFAULT 'I',
    idProTipoActuacionAutorizada bigint PRIMARY KEY,
    idProPerfilProfesional bigint NOT NULL REFERENCES ProPerfilProfesional (idProPerfilProfesional),
    idAcpTipoActuacion bigint NOT NULL REFERENCES AcpTipoActuacion (idAcpTipoActuacion),
    tipoAutorizacion char(1) NOT NULL DEFAULT 'R'
);

INSERT INTO AcpPlantilla (IdAcpPlantilla, NombrePlantilla) VALUES (100000100, 'Plantilla de registro');
INSERT INTO AcpCarpeta (idAcpCarpeta, nombreCarpeta, idAcpPlantilla) VALUES (100000100, 'Datos del registro', 100000100);
INSERT INTO AcpAtributo (idAcpAtributo, idAcpCarpeta, nombreAtributo) VALUES (100000100, 100000100, 'Motivo');
INSERT INTO AcpValorPermitidoLista (idAcpValorPermitidoLista, idAcpAtributo, valorInterno, nombreValorPermitidoLista) VALUES (100000100, 100000100, '1', 'Maltrato');
INSERT INTO AcpActuacionAutomatica (idAcpActuacionAutomatica, idAcpTipoActuacionPadre, idAcpTipoActuacionHija) VALUES (100000100, 121390025714085, 100000002);
INSERT INTO ProPerfilProfesional (idProPerfilProfesional, codigoPerfilProfesional, nombrePerfilProfesional) VALUES (100, 'DEFENSOR', 'Defensor de familia');
INSERT INTO ProTipoActuacionAutorizada (idProTipoActuacionAutorizada, idProPerfilProfesional, idAcpTipoActuacion) VALUES (100, 100, 121390025714085);
INSERT INTO GenPrograma (idGenPrograma, codigoPrograma, nombrePrograma) VALUES
 (1, 'BEN', 'Beneficiarios'), (2, 'PET', 'Peticiones'), (3, 'ACT', 'Actuaciones'), (4, 'REP', 'Reportes');
INSERT INTO GenPermiso (idGenPermiso, idGenPrograma, idGenPerfil) VALUES (1, 1, 1), (2, 2, 1), (3, 3, 1), (4, 4, 1);

-- Socio-familiar record of a beneficiary (one each).
CREATE TABLE BenSocioFamiliar (
    tipoAuditoria char(1), usuarioAuditoria varchar(50), fechaAuditoria timestamp,
    idBenSocioFamiliar bigint PRIMARY KEY, idBenBeneficiario bigint NOT NULL,
    idGenTipologiaFamiliar bigint, interpretacionGenograma varchar(500), idGenTipoVivienda bigint, idGenIngresoFamiliar bigint,
    numeroHabitaciones integer, numeroResidentesTecho integer, idGenTenenciaVivienda bigint,
    energia char(1), acueductoAlcantarillado char(1), manejoBasuras char(1), gasDomiciliario char(1),
    descripcionAspectosPsicologicos varchar(500), dinamicaFamiliar varchar(500), valoracionInicial varchar(500), intervencionSugerida varchar(500),
    aspectoSocialOtrosParientes varchar(500), relacionesFamilia varchar(500), gruposComunidad varchar(500), apoyoRecibidoComunidad varchar(500),
    gruposReligiososPertenecen varchar(500), apoyoRecibidoReligioso varchar(500), grupoFrecuenta varchar(500), recibeApoyoGrupoFrecuenta varchar(500),
    quienesEnteradosApoyoCALMEVIA varchar(500), queOpinan varchar(500), condicionesEntornoViven varchar(500), circunstanciasRiesgo varchar(500),
    circunstanciasFactoresProtectores varchar(500), ProcesosJudiciales char(1), miembroFamiliaCarcel varchar(500), motivoCarcel varchar(500),
    otrasActividadesFamilia varchar(500), estabilidadLaboralFamilia char(1), violenciaIntrafamilia varchar(500), tipoViolenciaIntrafamiliar char(1),
    contextoRedApoyoSocial varchar(500), conceptoValoracion varchar(500), cabezaFamilia varchar(500), estrato varchar(10)
);
INSERT INTO BenSocioFamiliar (tipoAuditoria, usuarioAuditoria, fechaAuditoria, idBenSocioFamiliar, idBenBeneficiario) VALUES ('C', 'Admin', LOCALTIMESTAMP, 1, 0);

-- Who asked to unlink the affected person of a petition, and who did it.
CREATE TABLE LogDesligaPeticion (
    idLog bigint GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY,
    codigoCaso varchar(30) NOT NULL, idGenPersona bigint, tipoValidacion char(1), solicita varchar(150), realiza varchar(50), fecha timestamp NOT NULL
);

-- Unlinks the affected person from the petition: a national user (A) any petition, a regional user (R) those of its regional.
CREATE FUNCTION DesligaPeticion(codigocaso varchar, tipovalidacion varchar, solicita varchar, realiza varchar, INOUT mensajesalida varchar DEFAULT NULL)
LANGUAGE plpgsql AS $$
DECLARE
    caso BenCaso;
    regionalCaso integer;
    regionalUsuario integer;
BEGIN
    SELECT * INTO caso FROM BenCaso c WHERE c.codigoCaso = DesligaPeticion.codigocaso;
    SELECT ARB_NI01 INTO regionalCaso FROM GN_ARBOL WHERE ARB_CONT = caso.ARB_CONT_REPORTADO_EN;
    SELECT a.ARB_NI01 INTO regionalUsuario FROM GenUsuario u JOIN GN_ARBOL a ON a.ARB_CONT = u.ARB_SUCU WHERE u.codigoUsuario = realiza;
    IF coalesce(tipovalidacion, '') NOT IN ('A', 'R') THEN
        mensajesalida := 'EL USUARIO NO TIENE PERMISO PARA DESLIGAR AFECTADOS';
    ELSIF caso.idBenCaso IS NULL THEN
        mensajesalida := 'LA PETICIÓN ' || codigocaso || ' NO EXISTE';
    ELSIF caso.idGenPersona IS NULL THEN
        mensajesalida := 'LA PETICIÓN ' || codigocaso || ' NO TIENE AFECTADO';
    ELSIF tipovalidacion = 'R' AND regionalCaso IS DISTINCT FROM regionalUsuario THEN
        mensajesalida := 'LA PETICIÓN ' || codigocaso || ' NO PERTENECE A LA REGIONAL DEL USUARIO';
    ELSE
        UPDATE BenCaso SET idGenPersona = NULL, UsuarioAuditoria = realiza, fechaauditoria = LOCALTIMESTAMP, TipoAuditoria = 'M' WHERE idBenCaso = caso.idBenCaso;
        INSERT INTO LogDesligaPeticion (codigoCaso, idGenPersona, tipoValidacion, solicita, realiza, fecha)
        VALUES (codigocaso, caso.idGenPersona, tipovalidacion, solicita, realiza, LOCALTIMESTAMP);
        mensajesalida := 'AFECTADO DESLIGADO DE LA PETICIÓN ' || codigocaso;
    END IF;
END $$;
