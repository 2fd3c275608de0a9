// InvoiceBox: filtro de teclas y formato de comprobante 0000-00000000.
function NDSInvoiceFilter() {
    var e = window.event, c = String.fromCharCode(e.keyCode || e.which);
    if (!/[0-9\-]/.test(c)) { e.returnValue = false; if (e.preventDefault) e.preventDefault(); }
}

function NDSInvoiceFormatter(id) {
    var box = document.getElementById(id);
    if (box.value == '') return;
    var p = box.value.split('-');
    if (p.length == 1) p = p[0].length > 8 ? [p[0].slice(0, -8), p[0].slice(-8)] : ['0', p[0]];
    if (p.length != 2 || !/^\d{1,4}$/.test(p[0]) || !/^\d{1,8}$/.test(p[1])) { alert('Comprobante no válido: ' + box.value); box.value = ''; return; }
    box.value = ('0000' + p[0]).slice(-4) + '-' + ('00000000' + p[1]).slice(-8);
}
