// Stand-in for the framework's browser helpers: ajax, the modal manager and the lookup selects.
var vcp = window.vcp = {};

vcp.ajax = function (options) {
    return fetch(options.url).then(function (response) {
        return response.ok ? response.json() : response.text().then(function (text) { throw new Error(text); });
    });
};

// Opens viewUrl's form in a dialog (running scriptUrl, if any, each time); Save posts the form.
vcp.ModalManager = function (options) {
    var self = this, handlers = [], box = document.createElement('div');
    box.className = 'vcp-modal-backdrop';

    self.onResult = function (handler) { handlers.push(handler); };
    self.close = function () { box.remove(); };

    self.open = function (args) {
        fetch(options.viewUrl + '?' + new URLSearchParams(args)).then(function (response) {
            return response.text();
        }).then(function (html) {
            box.innerHTML = html;
            document.body.appendChild(box);
            box.querySelectorAll('[data-dismiss=modal]').forEach(function (button) { button.onclick = self.close; });
            vcp.initLookups(box);
            if (options.scriptUrl) {
                box.appendChild(document.createElement('script')).src = options.scriptUrl;
            }
            var form = box.querySelector('form');
            form.onsubmit = function (e) {
                e.preventDefault();
                fetch(form.action, { method: 'POST', body: new FormData(form) }).then(function (response) {
                    if (response.ok) {
                        self.close();
                        handlers.forEach(function (handler) { handler(); });
                        return;
                    }
                    response.text().then(function (text) {
                        var error = form.querySelector('.vcp-modal-error') || form.querySelector('.modal-footer').appendChild(document.createElement('div'));
                        error.className = 'vcp-modal-error';
                        error.textContent = text || response.statusText;
                    });
                });
            };
        });
    };
};

// Fills each lookup select from its URL; the chosen item's text is posted as {Name}_Text.
vcp.initLookups = function (root) {
    root.querySelectorAll('select[data-api-url]').forEach(function (select) {
        var data = select.dataset, query = {}, text = document.createElement('input');
        var sync = function () { text.value = select.value ? select.selectedOptions[0].text : ''; };
        text.type = 'hidden';
        text.name = select.name.replace(/(\]?)$/, '_Text$1');
        select.after(text);
        select.addEventListener('change', sync);
        sync();
        query[data.filterParamName] = '';
        vcp.ajax({ url: data.apiUrl + '?' + new URLSearchParams(query) }).then(function (result) {
            result[data.itemsPropertyName].forEach(function (item) {
                var value = String(item[data.valuePropertyName]);
                if (value !== select.value) {
                    select.add(new Option(item[data.displayPropertyName], value));
                }
            });
        });
    });
};
