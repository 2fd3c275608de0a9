// ComboBox: búsqueda por callback y selección del ítem.
var ComboCtrlSeparator = '[{_|!+]';

function ComboCtrlElement(id, part) {
    return document.getElementById(id + part) || document.getElementsByName(id + part)[0];
}

function ComboCtrlShowSearch(id, search) {
    ComboCtrlElement(id, 'SubDiv1').style.display = search ? 'none' : 'inline';
    ComboCtrlElement(id, 'SubDiv2').style.display = search ? 'inline' : 'none';
}

function ComboCtrlButton1(id) {
    ComboCtrlShowSearch(id, true);
    ComboCtrlElement(id, 'TextToSearch').focus();
}

function ComboCtrlButton2(id) {
    var item = ComboCtrlElement(id, 'SearchItems').value, text = ComboCtrlElement(id, 'TextToSearch').value;
    ComboCtrlElement(id, 'MustRaiseQuery').value = 'True';
    ComboCtrlShowSearch(id, false);
    window[id + 'DoCallBack']('ItemToSearch=' + item + '&TextToSearch=' + text + '&');
}

function ComboCtrlButton3(id) {
    ComboCtrlShowSearch(id, false);
}

function ComboCtrlUpdater(id, changed) {
    var choice = ComboCtrlElement(id, 'Choice'), items = ComboCtrlElement(id, 'SearchItems'), hidden = ComboCtrlElement(id, 'HiddenBox');
    var option = choice.options[choice.selectedIndex], old = hidden.value.split(ComboCtrlSeparator)[0];
    hidden.value = [option.value, items.value, choice.selectedIndex, items.selectedIndex, option.text].join(ComboCtrlSeparator);
    if (changed && old != option.value) window[id + 'DoPostBack']();
}

function ComboCtrlKeyCatcher(id) {
    var e = window.event;
    if ((e.keyCode || e.which) == 13) { e.returnValue = false; if (e.preventDefault) e.preventDefault(); ComboCtrlButton2(id); }
}
