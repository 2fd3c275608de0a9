// DateBox: filtro de teclas, formato dd-mm-yyyy, calendario y validador del lado del cliente.
var timeoutId = null, timeoutDelay = 1500;

function NDSDateFilter() {
    var e = window.event, c = String.fromCharCode(e.keyCode || e.which);
    if (!/[0-9\-\/]/.test(c)) { e.returnValue = false; if (e.preventDefault) e.preventDefault(); }
}

function NDSDateText(text) {
    var p = text.split(/[\-\/]/);
    if (p.length != 3 && /^\d{8}$/.test(text)) p = [text.substr(0, 2), text.substr(2, 2), text.substr(4)];
    if (p.length != 3) return null;
    if (p[2].length == 2) p[2] = '20' + p[2];
    var d = new Date(+p[2], +p[1] - 1, +p[0]);
    if (isNaN(d) || d.getDate() != +p[0] || d.getMonth() != +p[1] - 1) return null;
    return ('0' + p[0]).slice(-2) + '-' + ('0' + p[1]).slice(-2) + '-' + ('000' + p[2]).slice(-4);
}

function NDSDateFormatter(id, allowNull) {
    var box = document.getElementById(id);
    if (box.value == '') { if (!allowNull) alert('Debe ingresar una fecha.'); return; }
    var text = NDSDateText(box.value);
    if (text == null) { alert('Fecha no válida: ' + box.value); box.value = ''; } else box.value = text;
}

// Marks the validator itself, as the validation script's own evaluation functions do, so that its message shows.
function NDSDateValidator(val) {
    var box = document.getElementById(val.controltovalidate || val.getAttribute('controltovalidate'));
    var valid = box.value == '' || NDSDateText(box.value) == box.value;
    if (window.ValidatorFailed) (valid ? ValidatorSucceeded : ValidatorFailed)(val);
    return valid;
}

function calendarTimeout() {
    timeoutId = setTimeout(function () { g_Calendar.hide(); }, timeoutDelay);
}

var g_Calendar = {
    div: null, box: null, month: null,
    show: function (e, name, unused, format) {
        this.box = document.getElementById(name.substr(name.indexOf('.') + 1));
        var text = NDSDateText(this.box.value), p = text ? text.split('-') : null;
        this.month = p ? new Date(+p[2], +p[1] - 1, 1) : new Date();
        this.month.setDate(1);
        if (!this.div) {
            this.div = document.createElement('div');
            this.div.className = 'NDSCalendar';
            this.div.onmouseover = function () { if (timeoutId) clearTimeout(timeoutId); };
            this.div.onmouseout = calendarTimeout;
            document.body.appendChild(this.div);
        }
        this.div.style.left = (e.pageX || e.clientX) + 'px';
        this.div.style.top = (e.pageY || e.clientY) + 'px';
        this.draw();
    },
    move: function (months) { this.month.setMonth(this.month.getMonth() + months); this.draw(); },
    pick: function (day) {
        this.box.value = NDSDateText(day + '-' + (this.month.getMonth() + 1) + '-' + this.month.getFullYear());
        this.hide();
    },
    hide: function () { if (this.div) this.div.style.display = 'none'; },
    draw: function () {
        var m = this.month, html = '<table><tr><td><a href="#" onclick="g_Calendar.move(-1);return false;">&lt;</a></td>' +
            '<td colspan="5">' + (m.getMonth() + 1) + '-' + m.getFullYear() + '</td>' +
            '<td><a href="#" onclick="g_Calendar.move(1);return false;">&gt;</a></td></tr><tr>';
        var first = (m.getDay() + 6) % 7, days = new Date(m.getFullYear(), m.getMonth() + 1, 0).getDate();
        for (var i = 0; i < first; i++) html += '<td></td>';
        for (var d = 1; d <= days; d++) {
            html += '<td><a href="#" onclick="g_Calendar.pick(' + d + ');return false;">' + d + '</a></td>';
            if ((first + d) % 7 == 0) html += '</tr><tr>';
        }
        this.div.innerHTML = html + '</tr></table>';
        this.div.style.display = 'block';
    }
};

// The DateValidator names NDSDateValidator in an attribute, which only Internet Explorer showed as a property: make it
// the property the validation script calls.
document.addEventListener('DOMContentLoaded', function () {
    var validators = document.querySelectorAll('span[evaluationfunction]');
    for (var i = 0; i < validators.length; i++)
        if (typeof (validators[i].evaluationfunction) != 'function') validators[i].evaluationfunction = window[validators[i].getAttribute('evaluationfunction')];
});
