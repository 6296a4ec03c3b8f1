-- Sample rows for the README's example (psql variable :docs is the folder db/images).
-- alice sees customers 1001 and 1002 and may have BOL and POD; bob sees 2001 and may have POD
-- only; carol has no customers.

INSERT INTO UserObject VALUES
	('U1', 'alice', 'alice-pw', 'C100', 'P1'),
	('U2', 'bob', 'bob-pw', 'C200', 'P2'),
	('U3', 'carol', 'carol-pw', 'C300', 'P3');

INSERT INTO WebServicesAccounts VALUES ('alice-ws', 'ws-pw', 'alice'), ('bob-ws', 'ws-pw', 'bob');

INSERT INTO minovio_profileservice VALUES ('P1', 100), ('P1', 30), ('P2', 30);

INSERT INTO "ProvincesStates" VALUES
	('New York', 'NY', 'US'), ('Ontario', 'ON', 'CA'), ('Michigan', 'MI', 'US'), ('Quebec', 'QC', 'CA');

INSERT INTO customer_codes VALUES
	('alice', '1001', 'Maple Foods'), ('alice', '1002', 'Northern Steel'), ('bob', '2001', 'Bay Traders');

INSERT INTO shipment VALUES
	('5001', 'CLK', '2026-11-02', '2026-11-05', 'Delivered', 'ON', 'QC', '1001', '3001', '1001', 4, 820.5),
	('5002', 'CLK', '2026-11-10', NULL, 'On Transit', 'ON', 'NY', '3002', '1002', '3002', 2, 310),
	('5003', 'CLK', '2026-11-20', '2026-11-24', 'Delivered', 'QC', 'ON', '3003', '3004', '1002', 1, 95.25),
	('5004', 'CLK', '2026-11-15', '2026-11-18', 'Delivered', 'ON', 'MI', '2001', '3005', '2001', 6, 1200),
	('5005', 'CLK', '2026-09-01', '2026-09-03', 'Delivered', 'ON', 'QC', '1001', '3001', '1001', 3, 400);

INSERT INTO shipment_history VALUES
	('5001', '2026-11-02 09:15', 'Toronto, ON', 'Picked up'),
	('5001', '2026-11-03 22:40', 'Montreal, QC', 'Arrived at terminal'),
	('5001', '2026-11-05 11:05', 'Montreal, QC', 'Delivered'),
	('5002', '2026-11-10 14:00', 'Toronto, ON', 'Picked up'),
	('5002', '2026-11-11 08:30', 'Buffalo, NY', 'Crossed the border');

INSERT INTO invoice VALUES
	('7001', '5001', '9001', '2026-11-30', '2026-12-30', 250, 0),
	('7002', '5003', '9001', '2026-11-30', '2026-12-30', 180, 180),
	('7003', '5002', '9002', '2026-11-30', '2026-12-30', 140, 140),
	('7004', '5004', '9003', '2026-11-30', '2026-12-30', 600, 600),
	('7005', '5005', '9004', '2026-09-30', '2026-10-30', 120, 0);

INSERT INTO invoice_charge VALUES
	('7001', 1, 'Freight', 200), ('7001', 2, 'Fuel surcharge', 30), ('7001', 3, 'GST', 20),
	('7002', 1, 'Freight', 150), ('7002', 2, 'Fuel surcharge', 30);

INSERT INTO prodctlibr.ponumb01 VALUES ('4501', '5001', ' '), ('4502', '5003', ' '), ('4502', '5002', 'D');
INSERT INTO prodctlibr.bnl01lf VALUES ('8801', '5001', ' '), ('8802', '5002', ' ');

INSERT INTO IMGPath VALUES (1, :'docs' || '/5001-bol.tif'), (2, :'docs' || '/5001-pod.tif');
INSERT INTO IMGFind VALUES (1, '5001', '1', 1), (2, '5001', '1', 2);
