-- The SIM of the test environment (SimLocal, ConexionDirectorioLocal): where actuación types and profiles are
-- made before they are loaded into SIM production. Its catalogs are shaped as production's.
CREATE SCHEMA SimLocal;
SET search_path TO SimLocal, public;

CREATE TABLE AcpEstado (LIKE DwCalmeviaSimProduccion.AcpEstado INCLUDING ALL);
CREATE TABLE AcpTipoActuacion (LIKE DwCalmeviaSimProduccion.AcpTipoActuacion INCLUDING ALL);
CREATE TABLE AcpPlantilla (LIKE DwCalmeviaSimProduccion.AcpPlantilla INCLUDING ALL);
CREATE TABLE AcpCarpeta (LIKE DwCalmeviaSimProduccion.AcpCarpeta INCLUDING ALL);
CREATE TABLE AcpAtributo (LIKE DwCalmeviaSimProduccion.AcpAtributo INCLUDING ALL);
CREATE TABLE AcpValorPermitidoLista (LIKE DwCalmeviaSimProduccion.AcpValorPermitidoLista INCLUDING ALL);
CREATE TABLE AcpActuacionAutomatica (LIKE DwCalmeviaSimProduccion.AcpActuacionAutomatica INCLUDING ALL);
CREATE TABLE ProPerfilProfesional (LIKE DwCalmeviaSimProduccion.ProPerfilProfesional INCLUDING ALL);
CREATE TABLE ProTipoActuacionAutorizada (LIKE DwCalmeviaSimProduccion.ProTipoActuacionAutorizada INCLUDING ALL);
CREATE TABLE GenPerfil (LIKE DwCalmeviaSimProduccion.GenPerfil INCLUDING ALL);
CREATE TABLE GenPrograma (LIKE DwCalmeviaSimProduccion.GenPrograma INCLUDING ALL);
CREATE TABLE GenPermiso (LIKE DwCalmeviaSimProduccion.GenPermiso INCLUDING ALL);

INSERT INTO AcpEstado SELECT * FROM DwCalmeviaSimProduccion.AcpEstado;
INSERT INTO AcpTipoActuacion SELECT * FROM DwCalmeviaSimProduccion.AcpTipoActuacion;

-- A new type with its template, folder, attribute, allowed value and two automatic actuaciones.
INSERT INTO AcpPlantilla (IdAcpPlantilla, NombrePlantilla, clase, descripcion) VALUES (200, 'Plantilla visita domiciliaria', 'V', 'Datos de la visita');
INSERT INTO AcpCarpeta (idAcpCarpeta, nombreCarpeta, idAcpPlantilla) VALUES (200, 'Resultado de la visita', 200);
INSERT INTO AcpAtributo (idAcpAtributo, idAcpCarpeta, nombreAtributo, tipoDato, obligatorio) VALUES (200, 200, 'Hallazgo', 'L', 'S');
INSERT INTO AcpValorPermitidoLista (idAcpValorPermitidoLista, idAcpAtributo, valorInterno, nombreValorPermitidoLista) VALUES (200, 200, 'R', 'Riesgo alto');
INSERT INTO AcpTipoActuacion (idAcpTipoActuacion, idAcpEstado, idAcpPlantilla, codigoTipoActuacion, nombreTipoActuacion, descripcion, idAcpTipoActuacionPre) VALUES
 (300, 121281787192186, 200, 'AAC-020', 'Visita domiciliaria', 'Visita al hogar del beneficiario', 100000002);
INSERT INTO AcpActuacionAutomatica (idAcpActuacionAutomatica, idAcpTipoActuacionPadre, idAcpTipoActuacionHija) VALUES (200, 300, 100000002), (201, 300, 121281828348457);

-- A professional profile and a user profile to load.
INSERT INTO ProPerfilProfesional (idProPerfilProfesional, codigoPerfilProfesional, nombrePerfilProfesional, descripcionPerfil) VALUES
 (10, 'PSICOLOGO', 'Psicólogo', 'Profesional en psicología');
INSERT INTO ProTipoActuacionAutorizada (idProTipoActuacionAutorizada, idProPerfilProfesional, idAcpTipoActuacion, tipoAutorizacion) VALUES
 (10, 10, 121390025714085, 'R'), (11, 10, 100000002, 'R');
INSERT INTO GenPerfil (idGenPerfil, codigoPerfil, nombrePerfil, descripcion) VALUES (20, 'CONSULTA', 'Consulta de peticiones', 'Solo consulta');
INSERT INTO GenPrograma (idGenPrograma, codigoPrograma, nombrePrograma) VALUES (1, 'BEN', 'Beneficiarios'), (2, 'PET', 'Peticiones');
INSERT INTO GenPermiso (idGenPermiso, idGenPrograma, idGenPerfil, permiteInsertar, permiteEliminar) VALUES (20, 1, 20, 'N', 'N'), (21, 2, 20, 'N', 'N');
