// Client proxy of the Saas HTTP API.
var ixtetor = window.ixtetor = window.ixtetor || {};
ixtetor.saas = {
    editions: {
        getList: function (input) {
            return vcp.ajax({ url: '/api/saas/editions?' + new URLSearchParams(input) });
        }
    }
};
