// TimeBox: filtro de teclas y formato hh:mm[:ss] en modo militar o am/pm.
function NDSTimeBoxFilter() {
    var e = window.event, c = String.fromCharCode(e.keyCode || e.which);
    if (!/[0-9:apmAPM ]/.test(c)) { e.returnValue = false; if (e.preventDefault) e.preventDefault(); }
}

function NDSTimeBoxFormatter(id, allowNull, military, showSeconds) {
    var box = document.getElementById(id), text = box.value.toLowerCase();
    if (text == '') { if (!allowNull) alert('Debe ingresar una hora.'); return; }
    var m = /^(\d{1,2}):?(\d{2})?:?(\d{2})?\s*(am|pm)?$/.exec(text);
    var h = m ? +m[1] : 99, min = m ? +(m[2] || 0) : 0, s = m ? +(m[3] || 0) : 0, ampm = m ? m[4] : null;
    if (ampm == 'pm' && h < 12) h += 12;
    if (ampm == 'am' && h == 12) h = 0;
    if (h > 23 || min > 59 || s > 59) { alert('Hora no válida: ' + box.value); box.value = ''; return; }
    var suffix = '';
    if (!military) { suffix = h >= 12 ? 'pm' : 'am'; h = h % 12 == 0 ? 12 : h % 12; }
    box.value = ('0' + h).slice(-2) + ':' + ('0' + min).slice(-2) + (showSeconds ? ':' + ('0' + s).slice(-2) : '') + suffix;
}
