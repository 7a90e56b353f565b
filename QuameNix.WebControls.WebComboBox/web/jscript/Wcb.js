// The client side of WebComboBox. The control renders its elements as <id>_frame, <id>_textBox,
// <id>_value, ... and then "<id> = new ComboBox('<id>'); <id>.Initialize();". Rows come from the
// server page through Callback.js, a page at a time.
function ComboBox(id)
{
	this.id = id;
	this.frame = this.element("frame");
	this.textBox = this.element("textBox");
	this.value = this.element("value");
	this.search = this.element("search").getElementsByTagName("img")[0];
	this.resultBox = this.element("resultBox");
	this.statusBox = this.element("statusBox");
	this.header = this.element("header");
	this.contentBox = this.element("contentBox");
	this.rowsTable = this.contentBox.getElementsByTagName("table")[0];
	this.moreButton = this.element("moreButton");
	this.timer = null;
	this.sequence = 0;
	this.searchText = "";
	this.pageNo = 0;
}

ComboBox.prototype.element = function (part)
{
	return document.getElementById(this.id + "_" + part);
};

// As the server's ComposeClassName: <id>-<suffix>, and <layout>-<suffix> when there is a layout.
ComboBox.prototype.className = function (suffix)
{
	var layout = this.frame.getAttribute("basecsslayout");
	return this.id + "-" + suffix + (layout ? " " + layout + "-" + suffix : "");
};

// Runs the client-event code of the frame's attribute, if any, with this combo as "this".
ComboBox.prototype.raise = function (name)
{
	var code = this.frame.getAttribute(name);
	if (code)
		new Function(code).call(this);
};

ComboBox.prototype.Initialize = function ()
{
	var combo = this;
	var searchSrc = this.search.getAttribute("src");

	this.textBox.oninput = function () { combo.textChanged(); };
	this.search.onclick = function () { combo.request(0, combo.textBox.value); };
	this.search.onmouseover = function () { combo.search.src = combo.search.getAttribute("srcOver"); };
	this.search.onmouseout = function () { combo.search.src = searchSrc; };
	this.moreButton.onclick = function () { combo.request(combo.pageNo + 1, combo.searchText); };
	this.moreButton.onmouseover = function () { combo.moreButton.className = combo.className("moreButtonOver"); };
	this.moreButton.onmouseout = function () { combo.moreButton.className = combo.className("moreButton"); };
	this.frame.onmouseenter = function () { combo.hover(true); };
	this.frame.onmouseleave = function () { combo.hover(false); };
	document.addEventListener("click", function (e)
	{
		if (!combo.frame.contains(e.target) && !combo.resultBox.contains(e.target))
			combo.hide();
	});

	this.keepOriginal();
	this.raise("oninitialize");
};

ComboBox.prototype.hover = function (over)
{
	this.frame.className = this.className(over ? "frameOver" : "frame");
	this.textBox.className = this.className(over ? "textBoxOver" : "textBox");
};

ComboBox.prototype.keepOriginal = function ()
{
	this.originalText = this.textBox.value;
	this.originalValue = this.value.value;
};

ComboBox.prototype.ResetOriginal = function ()
{
	this.textBox.value = this.originalText;
	this.value.value = this.originalValue;
	this.hide();
};

ComboBox.prototype.textChanged = function ()
{
	var combo = this;

	if (this.value.value != "")
	{
		this.value.value = "";
		this.raise("onitemunselected");
	}

	clearTimeout(this.timer);
	this.timer = setTimeout(function ()
	{
		var text = combo.textBox.value;
		if (text.length >= parseInt(combo.textBox.getAttribute("mincharstorequest"), 10))
			combo.request(0, text);
	}, parseInt(this.textBox.getAttribute("latency"), 10));
};

ComboBox.prototype.setStatus = function (text)
{
	this.statusBox.rows[0].cells[0].textContent = text;
};

ComboBox.prototype.show = function ()
{
	var box = this.resultBox;
	box.style.left = "0px";
	box.style.top = "0px";
	box.style.width = this.frame.offsetWidth + "px";
	box.style.display = "block";

	// Placed under the frame, measured from where the box stands at 0,0 in its containing block.
	var origin = box.getBoundingClientRect();
	var frame = this.frame.getBoundingClientRect();
	box.style.left = (frame.left - origin.left + parseInt(box.getAttribute("offsetX") || "0", 10)) + "px";
	box.style.top = (frame.bottom - origin.top + parseInt(box.getAttribute("offsetY") || "0", 10)) + "px";
};

ComboBox.prototype.hide = function ()
{
	this.resultBox.style.display = "none";
};

// Asks the server page for a page of rows for the text; only the latest request is answered.
ComboBox.prototype.request = function (pageNo, text)
{
	var combo = this;
	var sequence = ++this.sequence;

	clearTimeout(this.timer);
	this.raise("onrequest");
	this.searchText = text;
	this.show();
	this.setStatus(this.frame.getAttribute(pageNo == 0 ? "searchtext" : "loadingtext"));

	Callback(this.textBox.form,
		{ __EVENTTARGET: this.id, __EVENTARGUMENT: "", __CALLBACK: "true", __PAGENO: pageNo, __SEARCHTEXT: text },
		function (xml) { if (sequence == combo.sequence) combo.response(xml); },
		function () { if (sequence == combo.sequence) combo.raise("onresponseerror"); });
};

ComboBox.prototype.response = function (xml)
{
	var combo = this;
	var read = function (name) { return parseInt(xml.getElementsByTagName(name)[0].textContent, 10); };
	var pageNo = read("pageno"), pageCount = read("pagecount"), itemCount = read("itemcount");

	this.raise("onresponse");
	this.pageNo = pageNo;

	if (pageNo == 0)
		while (this.rowsTable.rows.length > 0)
			this.rowsTable.deleteRow(0);

	var rows = xml.getElementsByTagName("tr");
	for (var i = 0; i < rows.length; i++)
	{
		var row = this.rowsTable.insertRow(-1);
		row.id = this.id + "_" + rows[i].getAttribute("id");
		row.wcbValue = rows[i].getAttribute("value");
		row.className = this.className("row");
		row.onmouseover = function () { this.className = combo.className("selectedRow"); };
		row.onmouseout = function () { this.className = combo.className("row"); };
		row.onclick = function () { combo.select(this); };

		var cells = rows[i].getElementsByTagName("td");
		for (var j = 0; j < cells.length; j++)
		{
			var cell = row.insertCell(-1);
			cell.className = this.id + "-column" + cells[j].getAttribute("id").substring(1);
			if (cells[j].getAttribute("width"))
				cell.style.width = cells[j].getAttribute("width");
			if (cells[j].getAttribute("style"))
				cell.style.cssText += cells[j].getAttribute("style");

			var images = cells[j].getElementsByTagName("img");
			if (images.length > 0)
			{
				var image = document.createElement("img");
				image.src = images[0].getAttribute("src");
				cell.appendChild(image);
			}
			cell.appendChild(document.createTextNode(cells[j].textContent));
		}
	}

	this.setStatus(itemCount == 0 ? this.frame.getAttribute("noresulttext") :
		this.frame.getAttribute("retrievedtextformat")
			.replace("{retrieved}", this.rowsTable.rows.length).replace("{total}", itemCount));
	this.moreButton.style.display = pageNo + 1 < pageCount ? "" : "none";
};

ComboBox.prototype.select = function (row)
{
	this.textBox.value = row.cells[0].textContent.replace(/^\s+/, "");
	this.value.value = row.wcbValue;
	this.keepOriginal();
	this.hide();
	this.raise("onitemclick");
	this.raise("onitemselected");

	if (this.frame.getAttribute("autopostback") == "True")
		__doPostBack(this.id, "SELECTEDITEMCHANGED");
};
