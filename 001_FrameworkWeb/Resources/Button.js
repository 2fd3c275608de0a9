// Button: confirmación del lado del cliente antes de enviar.
var NDSConfirmAllow = false;
function NDSConfirmButton(message, checkValidators, defaultButton, displayMode) {
    if (checkValidators && typeof (Page_ClientValidate) == 'function' && !Page_ClientValidate()) return false;
    return NDSConfirmAllow = confirm(message);
}

// Of the clicks on a confirming button only the one its confirmation makes (this.click()) goes through.
document.addEventListener('click', function (e) {
    if (!/NDSConfirmButton/.test((e.target.getAttribute && e.target.getAttribute('onmouseup')) || '')) return;
    if (NDSConfirmAllow) NDSConfirmAllow = false; else e.preventDefault();
}, true);

// document.attachEvent (the AccessKeyCode script's) where the browser has only addEventListener.
if (!document.attachEvent) document.attachEvent = function (name, handler) { document.addEventListener(name.substring(2), handler); };
