// Posts a page's form back to its action without leaving the page: every field of the form, with
// the given fields set over them, as a form-encoded XMLHttpRequest. onResponse gets the XML
// document of a 200 answer; onError gets the request otherwise.
function Callback(form, fields, onResponse, onError)
{
	var pairs = [];
	var add = function (name, value)
	{
		pairs.push(encodeURIComponent(name) + "=" + encodeURIComponent(value));
	};

	for (var i = 0; i < form.elements.length; i++)
	{
		var field = form.elements[i];
		if (!field.name || field.disabled || fields.hasOwnProperty(field.name) ||
			/^(submit|button|image|reset|file)$/.test(field.type) ||
			(/^(checkbox|radio)$/.test(field.type) && !field.checked))
			continue;

		if (field.type == "select-multiple")
		{
			for (var j = 0; j < field.options.length; j++)
				if (field.options[j].selected)
					add(field.name, field.options[j].value);
		}
		else
			add(field.name, field.value);
	}

	for (var name in fields)
		if (fields.hasOwnProperty(name))
			add(name, fields[name]);

	var request = new XMLHttpRequest();
	request.open("POST", form.action, true);
	request.setRequestHeader("Content-Type", "application/x-www-form-urlencoded");
	request.onreadystatechange = function ()
	{
		if (request.readyState != 4)
			return;

		if (request.status == 200 && request.responseXML && request.responseXML.documentElement)
			onResponse(request.responseXML);
		else
			onError(request);
	};
	request.send(pairs.join("&"));
	return request;
}
