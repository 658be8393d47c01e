// The one shared script: posts forms by XHR, reads answers leniently, shows results,
// renders {totalProperty,root} stores as paged tables and hides forbidden buttons.
function parseAnswer(text) {
    try { return JSON.parse(text); } catch (e) { }
    try { return eval('(' + text + ')'); } catch (e) { }
    return text;
}

function post(url, fields, callback) {
    var xhr = new XMLHttpRequest(), parts = [];
    for (var k in fields) parts.push(encodeURIComponent(k) + '=' + encodeURIComponent(fields[k] == null ? '' : fields[k]));
    xhr.open('POST', url, true);
    xhr.setRequestHeader('Content-Type', 'application/x-www-form-urlencoded; charset=UTF-8');
    xhr.onload = function () { if (callback) callback(parseAnswer(xhr.responseText), xhr.responseText); };
    xhr.send(parts.join('&'));
}

// The fields of a form as an object; names listed in encodeTwice are sent URL-encoded once more,
// for the controllers that UrlDecode what ASP.NET has already decoded.
function formFields(form, encodeTwice) {
    var fields = {};
    for (var i = 0; i < form.elements.length; i++) {
        var el = form.elements[i];
        if (!el.name || ((el.type == 'checkbox' || el.type == 'radio') && !el.checked)) continue;
        fields[el.name] = encodeTwice ? encodeURIComponent(el.value) : el.value;
    }
    return fields;
}

function showResult(r) {
    var box = document.getElementById('message');
    var text = r && r.ErrorMsg ? r.ErrorMsg : (r && r.Flag ? '操作成功' : (typeof r == 'string' ? r : '操作失败'));
    if (box) box.innerHTML = text; else alert(text);
    return r && r.Flag;
}

// Renders a store into the element with the given id; paging posts indexPage again.
function grid(id, url, fields, indexPage, onRow) {
    fields = fields || {};
    fields.indexPage = indexPage || 1;
    post(url, fields, function (store) {
        var el = document.getElementById(id), rows = (store && store.root) || [], html = '<table border="1" cellspacing="0"><tr>';
        var cols = rows.length ? Object.keys(rows[0]) : [];
        for (var c = 0; c < cols.length; c++) html += '<th>' + cols[c] + '</th>';
        html += (onRow ? '<th></th>' : '') + '</tr>';
        for (var r = 0; r < rows.length; r++) {
            html += '<tr>';
            for (var c2 = 0; c2 < cols.length; c2++) html += '<td>' + rows[r][cols[c2]] + '</td>';
            html += (onRow ? '<td>' + onRow(rows[r]) + '</td>' : '') + '</tr>';
        }
        var total = (store && store.totalProperty) || 0, pages = Math.max(1, Math.ceil(total / 15)), page = fields.indexPage;
        html += '</table><div>共 ' + total + ' 条 第 ' + page + '/' + pages + ' 页 ';
        if (page > 1) html += '<a href="#" onclick="return gridPage(\'' + id + '\',' + (page - 1) + ')">上一页</a> ';
        if (page < pages) html += '<a href="#" onclick="return gridPage(\'' + id + '\',' + (page + 1) + ')">下一页</a>';
        el.innerHTML = html + '</div>';
        el.gridArgs = [id, url, fields, page, onRow];
        hideButtons(document.body.getAttribute('data-hide'));
    });
}

function gridPage(id, page) {
    var a = document.getElementById(id).gridArgs;
    grid(a[0], a[1], a[2], page, a[4]);
    return false;
}

// Session["Fun_Button"]: "@"-joined element ids the user may not use.
function hideButtons(list) {
    var ids = (list || '').split('@');
    for (var i = 0; i < ids.length; i++) {
        if (!ids[i]) continue;
        var els = document.querySelectorAll('[id="' + ids[i] + '"]');
        for (var j = 0; j < els.length; j++) els[j].style.display = 'none';
    }
}

document.addEventListener('DOMContentLoaded', function () { hideButtons(document.body.getAttribute('data-hide')); });

// Fills the form's fields from a row of a store (column name = field name).
function fillForm(form, row) {
    for (var k in row) if (form.elements[k]) form.elements[k].value = row[k];
}

// Uploads the chosen pictures to ImageUploadSave; the names come back in the cookie
// imageName<imageType> that the next save reads.
function upload(input, imageType) {
    var data = new FormData(), xhr = new XMLHttpRequest();
    for (var i = 0; i < input.files.length; i++) data.append('file' + i, input.files[i]);
    xhr.open('POST', '/BuildingManage/ImageUploadSave?imageType=' + imageType, true);
    xhr.onload = function () { var r = parseAnswer(xhr.responseText); showResult(r && r.ErrorMsg ? r : '图片已上传'); };
    xhr.send(data);
}

// Shows the pictures of a store under the given folder.
function photos(id, store, folder) {
    document.getElementById(id).innerHTML = store.root.map(function (p) {
        return '<img height="80" src="' + folder + encodeURIComponent(p.PHOTO_NAME) + '" />';
    }).join(' ');
}

// A list-and-form screen. c: grid (element id), search and form (forms), list, read, add, edit, del
// (urls), key (the row's id column), photo: {url, folder, type} for screens with pictures.
// The grid posts the search fields and indexPage; read posts rowId; add posts the form, edit the
// form and rowId; del posts rowsId. Fields are encoded twice, as the controllers UrlDecode them.
function screen(c) {
    var s = { rowId: '', pageNumber: String(Date.now()) };
    s.load = function (page) {
        grid(c.grid, c.list, c.search ? formFields(c.search, true) : {}, page, function (row) {
            var id = row[c.key];
            return (c.read ? '<a href="#" onclick="return ' + c.name + '.open(\'' + id + '\')">修改</a> ' : '')
                + (c.del ? '<a href="#" onclick="return ' + c.name + '.remove(\'' + id + '\')">删除</a>' : '');
        });
        return false;
    };
    s.open = function (id) {
        s.rowId = id;
        post(c.read, { rowId: id }, function (store) { c.form.reset(); fillForm(c.form, store.root[0]); });
        if (c.photo) post(c.photo.url, { rowId: id }, function (store) { photos('photos', store, c.photo.folder); });
        return false;
    };
    s.reset = function () { s.rowId = ''; s.pageNumber = String(Date.now()); c.form.reset(); if (c.photo) photos('photos', { root: [] }); };
    s.save = function () {
        var fields = formFields(c.form, true);
        fields.pageNumber = s.pageNumber;
        if (s.rowId) fields.rowId = s.rowId;
        post(s.rowId ? c.edit : c.add, fields, function (r) { if (showResult(r)) { s.reset(); s.load(1); } });
        return false;
    };
    s.upload = function (input) { upload(input, c.photo.type + s.pageNumber); };
    s.remove = function (id) {
        post(c.del, { rowsId: id }, function (r) { showResult(r); s.load(1); });
        return false;
    };
    return s;
}

// A tree whose nodes (NODE_ID, NODE_TEXT, NODE_TYPE) load their children on the first click:
// fields(node) is what to post for a node's children (node null for the top level); a click
// calls onclick(node), and a node is expanded unless it returns false.
function tree(li, url, fields, onclick, node) {
    post(url, fields(node), function (store) {
        var ul = document.createElement('ul');
        store.root.forEach(function (n) {
            var child = document.createElement('li'), a = document.createElement('a');
            a.href = '#'; a.textContent = n.NODE_TEXT;
            a.onclick = function () {
                if (onclick(n) !== false && !child.expanded) { child.expanded = true; tree(child, url, fields, onclick, n); }
                return false;
            };
            child.appendChild(a); ul.appendChild(child);
        });
        li.appendChild(ul);
    });
}

// the rooms tree of BuildingManage: areas, buildings, units, rooms
function roomTree(onclick) {
    tree(document.getElementById('tree'), '/BuildingManage/RoomsInfoViewTree', function (n) {
        return n ? { nodeId: n.NODE_ID, nodeType: n.NODE_TYPE } : { nodeId: '', nodeType: 'ROOT' };
    }, function (n) { return onclick(n) !== false && n.NODE_TYPE != 'ROOMS'; });
}

// Posts a table to an action that answers it as an .xls download: FileName, and TextData with
// < > " ' written as 《 》 ” ’.
function exportTable(tableId, fileName, action) {
    var form = document.createElement('form'), html = document.getElementById(tableId).outerHTML;
    form.method = 'post';
    form.action = action + '?browserType=' + encodeURIComponent(navigator.userAgent);
    [['FileName', fileName], ['TextData', html.replace(/</g, '《').replace(/>/g, '》').replace(/"/g, '”').replace(/'/g, '’')]].forEach(function (f) {
        var input = document.createElement('input');
        input.type = 'hidden'; input.name = f[0]; input.value = f[1];
        form.appendChild(input);
    });
    document.body.appendChild(form);
    form.submit();
    form.remove();
}
