-- The back end's database in PostgreSQL, standing in for its SQL Server database and its AS/400
-- library (schema prodctlibr); see stubs/. The stored procedures are functions:
-- stubs/proxy turns a bare call "spcl_x 'a', 'b'" into "SELECT * FROM spcl_x('a', 'b')".

CREATE TABLE UserObject (
	g_user_id varchar(38) PRIMARY KEY,
	u_logon_name varchar(50) NOT NULL UNIQUE,
	u_user_security_password varchar(50) NOT NULL,
	company_id varchar(20),
	profile_id varchar(38)
);

CREATE TABLE WebServicesAccounts (
	accountID varchar(50) PRIMARY KEY,
	accountPWD varchar(50) NOT NULL,
	userobjectid varchar(50) NOT NULL -- a logon name of UserObject
);

CREATE TABLE minovio_profileservice (
	profile_id varchar(38),
	service_id int, -- 100 BOL, 30 POD
	PRIMARY KEY (profile_id, service_id)
);

CREATE TABLE "ProvincesStates" (
	"Long_Name" varchar(50) NOT NULL,
	prov_code char(2) PRIMARY KEY,
	country char(2) NOT NULL
);

CREATE TABLE IMGPath (
	ippathkey int PRIMARY KEY,
	IPPath varchar(260) NOT NULL -- full path of a TIFF file
);

CREATE TABLE IMGFind (
	ippathkey int REFERENCES IMGPath,
	Find01 varchar(20) NOT NULL, -- pro bill
	CabId char(2) NOT NULL,
	DTId int NOT NULL -- 1 BOL, 2 POD
);

CREATE TABLE customer_codes (
	u_logon_name varchar(50),
	cust_code varchar(10),
	cust_name varchar(50),
	PRIMARY KEY (u_logon_name, cust_code)
);

CREATE TABLE shipment (
	pro_bill varchar(20) PRIMARY KEY,
	company_code varchar(10) NOT NULL,
	ship_date date NOT NULL,
	delivery_date date,
	status varchar(20) NOT NULL, -- On Transit, Delivered
	from_prov char(2),
	to_prov char(2),
	shipper_code varchar(10),
	consignee_code varchar(10),
	billto_code varchar(10),
	pieces int,
	weight numeric(10,2)
);

CREATE TABLE shipment_history (
	pro_bill varchar(20) REFERENCES shipment,
	event_time timestamp NOT NULL,
	location varchar(50),
	description varchar(100)
);

CREATE TABLE invoice (
	invoice_no varchar(20) PRIMARY KEY,
	pro_bill varchar(20) NOT NULL REFERENCES shipment,
	statement_no varchar(20),
	statement_date date,
	due_date date,
	amount numeric(12,2) NOT NULL,
	balance numeric(12,2) NOT NULL
);

CREATE TABLE invoice_charge (
	invoice_no varchar(20) REFERENCES invoice,
	line_no int,
	description varchar(50),
	amount numeric(12,2),
	PRIMARY KEY (invoice_no, line_no)
);

CREATE TABLE web_stats_raw (
	u_logon_name varchar(50),
	program varchar(50),
	company_id varchar(20),
	date_time timestamp NOT NULL DEFAULT now()
);

CREATE SCHEMA prodctlibr;

CREATE TABLE prodctlibr.ponumb01 (
	pnpono varchar(22) NOT NULL,
	"pnpro#" varchar(11) NOT NULL,
	pndelt char(1) NOT NULL DEFAULT ' ' -- D: deleted
);

CREATE TABLE prodctlibr.bnl01lf (
	bnblno varchar(22) NOT NULL,
	"bnpro#" varchar(11) NOT NULL,
	bndelt char(1) NOT NULL DEFAULT ' ' -- D: deleted
);

CREATE VIEW tnt_detail AS
	SELECT s.*, h.event_time, h.location, h.description
	FROM shipment s LEFT JOIN shipment_history h USING (pro_bill);

CREATE VIEW invoice_summary AS
	SELECT i.invoice_no, i.pro_bill, s.company_code, s.billto_code, s.ship_date,
		i.statement_no, i.statement_date, i.due_date, i.amount, i.balance
	FROM invoice i JOIN shipment s USING (pro_bill);

CREATE VIEW invoice_detail AS
	SELECT i.*, c.line_no, c.description, c.amount AS charge
	FROM invoice_summary i LEFT JOIN invoice_charge c USING (invoice_no);

CREATE VIEW statement_report AS
	SELECT statement_no, statement_date, billto_code, count(*) AS invoices,
		sum(amount) AS amount, sum(balance) AS balance
	FROM invoice_summary GROUP BY statement_no, statement_date, billto_code;

-- A list as the code sends it, such as '1001','1002' or '*ALL', as an array of its values.
CREATE FUNCTION list_values(p_list text) RETURNS text[] LANGUAGE sql IMMUTABLE AS $$
	SELECT array_agg(trim(v)) FROM unnest(string_to_array(replace(p_list, '''', ''), ',')) v
$$;

-- The user's customer codes that p_list names; *ALL and *VISIBLE name all of them.
CREATE FUNCTION user_customers(p_user text, p_list text) RETURNS SETOF varchar LANGUAGE sql STABLE AS $$
	SELECT cust_code FROM customer_codes
	WHERE u_logon_name = p_user
		AND (list_values(p_list) && ARRAY['*ALL', '*VISIBLE'] OR cust_code = ANY (list_values(p_list)))
$$;

-- The customer codes of a user; the callers pass null for the first three arguments.
CREATE FUNCTION spcl_getUserCustCodes(p_arg1 text, p_arg2 text, p_arg3 text, p_logon_name text)
RETURNS TABLE (cust_code varchar, cust_name varchar) LANGUAGE sql STABLE AS $$
	SELECT cust_code, cust_name FROM customer_codes WHERE u_logon_name = p_logon_name ORDER BY cust_code
$$;

-- Records one call of a web method.
CREATE FUNCTION spcl_WebStatsRaw_Insert(p_name text, p_program text, p_company_id text)
RETURNS void LANGUAGE sql AS $$
	INSERT INTO web_stats_raw (u_logon_name, program, company_id) VALUES (p_name, p_program, p_company_id)
$$;

-- A pro bill's shipment with its history, a row for each event.
CREATE FUNCTION spcl_GetTnT(p_pro_bill text, p_company_code text) RETURNS SETOF tnt_detail LANGUAGE sql STABLE AS $$
	SELECT * FROM tnt_detail WHERE pro_bill = p_pro_bill AND company_code = p_company_code ORDER BY event_time
$$;

-- A pro bill's invoices with their charges, a row for each charge.
CREATE FUNCTION spcl_GetInvoice(p_pro_bill text, p_company_code text) RETURNS SETOF invoice_detail LANGUAGE sql STABLE AS $$
	SELECT * FROM invoice_detail WHERE pro_bill = p_pro_bill AND company_code = p_company_code ORDER BY invoice_no, line_no
$$;

-- Shipments of the user's customers (p_customers). Quick: the pro bills of p_numbers.
-- Advanced: the shipper, consignee or bill-to ('Y' in p_ship, p_cons, p_bill) is one of the
-- customers, shipped from p_begin to p_end (yyyyMMdd), from / to a province when given, status
-- All, On Transit or Delivered. Sorted by up to three columns named, ASC unless p_asc_desc is
-- DESC, then by pro bill. p_rows is not used.
CREATE FUNCTION spcl_SearchTNT(p_user text, p_search_type text, p_search_by text, p_customers text, p_numbers text,
	p_ship text, p_cons text, p_bill text, p_begin text, p_end text, p_from_prov text, p_to_prov text,
	p_status text, p_sort1 text, p_sort2 text, p_sort3 text, p_asc_desc text, p_rows int)
RETURNS SETOF shipment LANGUAGE sql STABLE AS $$
	WITH c AS (SELECT user_customers(p_user, p_customers) AS code),
	found AS (
		SELECT s, ARRAY[to_jsonb(s) ->> p_sort1, to_jsonb(s) ->> p_sort2, to_jsonb(s) ->> p_sort3, s.pro_bill] AS sort_key
		FROM shipment s
		WHERE (coalesce(p_ship, 'Y') = 'Y' AND s.shipper_code IN (SELECT code FROM c)
				OR coalesce(p_cons, 'Y') = 'Y' AND s.consignee_code IN (SELECT code FROM c)
				OR coalesce(p_bill, 'Y') = 'Y' AND s.billto_code IN (SELECT code FROM c))
			AND CASE p_search_type
				WHEN 'Quick' THEN p_search_by = 'ProBill' AND s.pro_bill = ANY (list_values(p_numbers))
				WHEN 'Advanced' THEN s.ship_date BETWEEN to_date(p_begin, 'YYYYMMDD') AND to_date(p_end, 'YYYYMMDD')
					AND s.from_prov = coalesce(p_from_prov, s.from_prov)
					AND s.to_prov = coalesce(p_to_prov, s.to_prov)
					AND p_status IN ('All', s.status)
			END)
	SELECT (s).* FROM found
	ORDER BY CASE WHEN upper(p_asc_desc) = 'DESC' THEN NULL ELSE sort_key END,
		CASE WHEN upper(p_asc_desc) = 'DESC' THEN sort_key END DESC
$$;

-- Invoices billed to the user's customers (p_customers). Quick: p_search_by Stmnt or Invoice
-- numbers in p_numbers. Advanced: the Shipment, Statement or Due date (p_date_type) from
-- p_begin to p_end (yyyyMMdd), All or Open (a balance left). The sort arguments and p_rows are
-- not used.
CREATE FUNCTION spcl_SearchInvoice(p_user text, p_search_type text, p_search_by text, p_customers text, p_numbers text,
	p_date_type text, p_begin text, p_end text, p_status text,
	p_sort1 text, p_sort2 text, p_sort3 text, p_asc_desc text, p_rows int)
RETURNS SETOF invoice_summary LANGUAGE sql STABLE AS $$
	SELECT * FROM invoice_summary
	WHERE billto_code IN (SELECT user_customers(p_user, p_customers))
		AND CASE p_search_type
			WHEN 'Quick' THEN CASE p_search_by WHEN 'Stmnt' THEN statement_no WHEN 'Invoice' THEN invoice_no END
				= ANY (list_values(p_numbers))
			WHEN 'Advanced' THEN CASE p_date_type WHEN 'Shipment' THEN ship_date WHEN 'Statement' THEN statement_date
					WHEN 'Due' THEN due_date END BETWEEN to_date(p_begin, 'YYYYMMDD') AND to_date(p_end, 'YYYYMMDD')
				AND (p_status = 'All' OR balance <> 0)
		END
	ORDER BY invoice_no
$$;

-- Statements of the user's customers (p_customers), a row for each with its totals. Quick: the
-- Statement numbers in p_numbers. Advanced: the Statement date from p_begin to p_end (yyyyMMdd),
-- All or Open (a balance left). The sort arguments are not used.
CREATE FUNCTION spcl_SearchInvReport_2(p_user text, p_search_type text, p_search_by text, p_customers text, p_numbers text,
	p_date_type text, p_begin text, p_end text, p_status text,
	p_sort1 text, p_sort2 text, p_sort3 text, p_asc_desc text)
RETURNS SETOF statement_report LANGUAGE sql STABLE AS $$
	SELECT * FROM statement_report
	WHERE billto_code IN (SELECT user_customers(p_user, p_customers))
		AND CASE p_search_type
			WHEN 'Quick' THEN p_search_by = 'Statement' AND statement_no = ANY (list_values(p_numbers))
			WHEN 'Advanced' THEN p_date_type = 'Statement'
				AND statement_date BETWEEN to_date(p_begin, 'YYYYMMDD') AND to_date(p_end, 'YYYYMMDD')
				AND (p_status = 'All' OR balance <> 0)
		END
	ORDER BY statement_no, billto_code
$$;
