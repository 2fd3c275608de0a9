// Button: confirmación del lado del cliente antes de enviar.
function NDSConfirmButton(message, checkValidators, defaultButton, displayMode) {
    if (checkValidators && typeof (Page_ClientValidate) == 'function' && !Page_ClientValidate()) return false;
    return confirm(message);
}
