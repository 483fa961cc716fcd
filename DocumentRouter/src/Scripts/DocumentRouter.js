// Client functions of the DocumentRouter pages.

// Shows the wait image while the page posts back.
function ShowWait() {
    var img = document.getElementById("waitImg");
    if (img) img.style.display = "inline";
}

// Asks before a document is deleted; without a yes the submit is cancelled.
function DeleteDocumentQuestion() {
    if (!confirm("Weet u zeker dat u dit document wilt verwijderen?")) {
        var e = window.event;
        if (e) {
            e.preventDefault();
            e.returnValue = false;
        }
    }
}

// Fills folder list n with the child folders of the folder chosen in list n-1, and empties the
// lists after it. The archive is the value of list 0.
function updateFolder(n, value) {
    var prefix = "LocationPane1_dpLocation";
    for (var i = n; document.getElementById(prefix + i); i++)
        document.getElementById(prefix + i).options.length = 0;
    var list = document.getElementById(prefix + n);
    if (!list || value == "" || value == "-1") return;
    var request = new XMLHttpRequest();
    request.open("GET", "Default.aspx?RequestFolders=" + n + "&DocID=" + encodeURIComponent(value) +
        "&DBPath=" + encodeURIComponent(document.getElementById(prefix + "0").value), true);
    request.onload = function () {
        var folders = request.responseXML ? request.responseXML.getElementsByTagName("folder") : [];
        if (folders.length == 0) return;
        list.options.add(new Option("", "-1"));
        for (var f = 0; f < folders.length; f++)
            list.options.add(new Option(folders[f].getElementsByTagName("name")[0].textContent,
                folders[f].getElementsByTagName("docid")[0].textContent));
    };
    request.send();
}

// Keeps the hidden field holding the chosen addresses ("a; b") in step with the list.
function StoreList(listId, hiddenId) {
    var list = document.getElementById(listId), values = [];
    for (var i = 0; i < list.options.length; i++) values.push(list.options[i].value);
    document.getElementById(hiddenId).value = values.join("; ");
}

// Adds the typed address to the recipients, or else the selected address book entries.
function AddItem(sourceId, textId, destId, hiddenId) {
    var source = document.getElementById(sourceId), text = document.getElementById(textId), dest = document.getElementById(destId);
    if (text.value.replace(/\s/g, "") != "") {
        dest.options.add(new Option(text.value, text.value));
        text.value = "";
    } else {
        for (var i = 0; i < source.options.length; i++) {
            if (source.options[i].selected && source.options[i].value != "") {
                dest.options.add(new Option(source.options[i].text, source.options[i].value));
                source.options[i].selected = false;
            }
        }
    }
    StoreList(destId, hiddenId);
}

// Removes the selected recipients.
function DeleteListItem(listId, hiddenId) {
    var list = document.getElementById(listId);
    for (var i = list.options.length - 1; i >= 0; i--)
        if (list.options[i].selected) list.remove(i);
    StoreList(listId, hiddenId);
}

// Brings the recipients into view when their list gets the focus.
function OnSelectFocus(divId, listId) {
    var div = document.getElementById(divId);
    if (div) div.scrollIntoView(false);
}

// Fills the recipients list again from the hidden field after a postback.
function RebuildList(hiddenId, listId) {
    var hidden = document.getElementById(hiddenId), list = document.getElementById(listId);
    if (!hidden || !list) return;
    list.options.length = 0;
    var values = hidden.value.split(";");
    for (var i = 0; i < values.length; i++) {
        var value = values[i].replace(/^\s+|\s+$/g, "");
        if (value != "") list.options.add(new Option(value, value));
    }
}

// Called when a profile field marked TriggerClientUpdate changes; a site adds its own reaction here.
function FieldUpdated(fieldName, id, value) {
}

// Fills a profile text box with its default value.
function SetDefaultValue(id, value) {
    document.getElementById(id).value = value;
}

// Shows the default value of a profile field as the tooltip of its image.
function SetDefaultTooltip(id) {
    var img = document.getElementById(id);
    img.title = img.alt;
}

// Combo box handlers: a changed lookup field is reported like the other profile fields.
function OnClientSelectedIndexChanged(sender, args) {
    FieldUpdated(sender.getAttribute("FieldName"), sender.id, sender.value);
}

function OnClientDropDownOpening(sender, args) {
}

// Opens the details of action log line id; the link itself does not post back.
function ShowPopupActionReport(id) {
    window.open("PopupActionReport.aspx?logID=" + id, "PopupActionReport", "width=600,height=500,scrollbars=yes,resizable=yes");
    return false;
}

// UploadProfile, in its frame on UploadPage: shows its error, and hands the chosen archive, folder
// and profile values over to UploadPage, which posts them with the file.
function UploadProfileLoaded() {
    var error = document.getElementById("HiddenError");
    if (error && error.value != "") alert(error.value);
    var database = document.getElementById("HiddenDatabase");
    if (!database || database.value == "" || window.parent == window) return;
    var upload = window.parent.document;
    upload.getElementById("DatabaseHidden").value = database.value;
    upload.getElementById("DBPathIDHidden").value = document.getElementById("HiddenDBPath").value;
    upload.getElementById("ProfilesHidden").value = document.getElementById("HiddenProfiles").value;
    upload.forms[0].submit();
}
