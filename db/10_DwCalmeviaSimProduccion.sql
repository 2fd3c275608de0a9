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
    idGenPerfil bigint PRIMARY KEY,
    codigoPerfil varchar(20) NOT NULL,
    nombrePerfil varchar(100) NOT NULL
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
    nombrePrograma varchar(150) NOT NULL
);

CREATE TABLE GenPermiso (
    idGenPermiso bigint PRIMARY KEY,
    idGenPrograma bigint NOT NULL REFERENCES GenPrograma (idGenPrograma),
    idGenPerfil bigint NOT NULL REFERENCES GenPerfil (idGenPerfil),
    esModificado integer NOT NULL DEFAULT 0
);

CREATE VIEW VGenPermiso AS
SELECT p.idGenPermiso, p.idGenPrograma, g.codigoPrograma, g.nombrePrograma, p.idGenPerfil, f.codigoPerfil, f.nombrePerfil, p.esModificado
FROM GenPermiso p JOIN GenPrograma g ON g.idGenPrograma = p.idGenPrograma JOIN GenPerfil f ON f.idGenPerfil = p.idGenPerfil;

INSERT INTO GN_ARBOL (ARB_CONT, ARB_CODI, ARB_NOMB, ARB_NO01, ARB_NI01, ARB_NI02) VALUES
 (1,   '01',       'SEDE NACIONAL',              'SEDE NACIONAL',      1,   NULL),
 (100, '01.100',   'REGIONAL BOGOTA',            'REGIONAL BOGOTA',    100, NULL),
 (101, '01.100.1', 'CENTRO ZONAL USAQUEN',       'REGIONAL BOGOTA',    100, 101),
 (102, '01.100.2', 'CENTRO ZONAL KENNEDY',       'REGIONAL BOGOTA',    100, 102),
 (200, '01.200',   'REGIONAL ANTIOQUIA',         'REGIONAL ANTIOQUIA', 200, NULL),
 (201, '01.200.1', 'CENTRO ZONAL MEDELLIN NORTE','REGIONAL ANTIOQUIA', 200, 201);

INSERT INTO GenPerfil (idGenPerfil, codigoPerfil, nombrePerfil) VALUES
 (1, 'ADMIN', 'Administrador'),
 (2, 'DEFEN', 'Defensor de familia');
