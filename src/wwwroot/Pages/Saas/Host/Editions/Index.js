(function () {
    var wrapper = document.getElementById('EditionsWrapper');
    var table = wrapper.querySelector('table');
    var search = wrapper.querySelector('.page-search-filter-text');
    var editModal = new vcp.ModalManager({ viewUrl: '/Saas/Host/Editions/EditModal' });
    var query = new URLSearchParams(location.search);

    function load() {
        ixtetor.saas.editions.getList({ filter: search.value }).then(function (result) {
            table.replaceChildren();
            result.items.forEach(function (edition) {
                var row = table.insertRow();
                var edit = row.insertCell().appendChild(document.createElement('button'));
                edit.type = 'button';
                edit.className = 'btn btn-primary btn-sm';
                edit.textContent = 'Edit';
                edit.onclick = function () { editModal.open({ id: edition.id }); };
                row.insertCell().textContent = edition.displayName;
            });
        });
    }

    search.value = query.get('EditionName') || query.get('Name') || '';
    search.addEventListener('input', load);
    editModal.onResult(load);
    load();
})();
