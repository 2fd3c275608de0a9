<%@ Page Language="C#" AutoEventWireup="true" Inherits="EvdaTo.WebDirectorio.MantenerSesion" %>
<!DOCTYPE html>
<html><head><meta charset="utf-8" /><meta http-equiv="refresh" content="300" /><title>Sesión</title></head><body>OK</body></html>
