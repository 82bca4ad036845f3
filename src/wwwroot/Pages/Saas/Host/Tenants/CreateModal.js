(function () {
    var form = document.getElementById('createTenantForm');
    // A part the dialog leaves out gets a detached element, so its handler is never run.
    var byId = function (id) { return form.querySelector('#' + id) || document.createElement('button'); };
    var rowKey = 0;

    byId('PasswordVisibilityButton').onclick = function () {
        var password = byId('Tenant_AdminPassword'), show = password.type === 'password';
        password.type = show ? 'text' : 'password';
        this.firstElementChild.className = show ? 'fa fa-eye' : 'fa fa-eye-slash';
    };
    byId('Tenant_ActivationState').onchange = function () {
        byId('Tenant_ActivationEndDate').closest('.mb-3').parentElement.style.display = this.value === 'ActiveWithLimitedTime' ? '' : 'none';
    };
    byId('Tenant_UseSharedDatabase').onchange = function () {
        byId('Tenant_ConnectionStrings_Wrap').classList.toggle('d-none', this.checked);
    };
    byId('Tenant_UseSpecificDatabase').onchange = function () {
        byId('Tenant_SpecificDatabase_Wrap').classList.toggle('d-none', !this.checked);
    };

    // Shows the check's answer below the button's input group.
    [['CheckConnectionString', 'Tenant_ConnectionStrings_Default'], ['CheckDatabaseConnectionString', 'ConnectionString']].forEach(function (ids) {
        byId(ids[0]).onclick = function () {
            var group = this.parentElement;
            var answer = group.nextElementSibling || group.parentElement.appendChild(document.createElement('span'));
            vcp.ajax({ url: '/api/saas/tenants/check-connection-string?' + new URLSearchParams({ connectionString: byId(ids[1]).value }) })
                .then(function (opened) {
                    answer.textContent = opened ? 'The connection string is valid.' : 'The connection string is invalid.';
                });
        };
    });

    // Each row posts its database's name and connection string, keyed by its index field.
    byId('AddDatabaseConnectionString').onclick = function () {
        var row = byId('ConnectionStringsTBody').insertRow(), name = 'Tenant.ConnectionStrings.Databases[' + rowKey + '].';
        [[name + 'Name', byId('DatabaseName').value], [name + 'Value', byId('ConnectionString').value], ['Tenant.ConnectionStrings.Databases.index', rowKey++]].forEach(function (field, i) {
            var input = document.createElement('input');
            input.type = 'hidden';
            input.name = field[0];
            input.value = field[1];
            (row.cells[i] || row.insertCell()).append(i < 2 ? field[1] : '', input);
        });
        var remove = row.cells[2].appendChild(document.createElement('button'));
        remove.type = 'button';
        remove.textContent = '×';
        remove.onclick = function () { row.remove(); };
    };
})();
