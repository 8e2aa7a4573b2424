-- Test data: project P000042 and project I000007. Table ids run in another order than
-- subnumbers, volgorde and inventory numbers, so a lookup by the wrong column shows.
INSERT INTO relations VALUES (1, 'Acme\nLabs'), (2, 'Inv\nCustomer');
INSERT INTO projects VALUES (10, 'P000042', 'Climate &amp; Shock', 1), (20, 'I000007', 'Tools &amp; Gauges', 2);
INSERT INTO subprojecten VALUES (100, 10, 'Humidity'), (101, 10, 'Thermal &amp; cycling'),
    (200, 20, 'Calibration &amp; check'), (201, 20, 'Repair');
INSERT INTO subprojecten_subnumber VALUES (100, 2), (101, 1), (200, 1), (201, 2);
INSERT INTO subprojectsteps VALUES (1001, 101, 20, 'Soak\tat 85 C', 0, 0, 0, 0),
    (1002, 101, 10, 'Pre-check', 0, 0, 0, 0), (1003, 101, 30, 'Final\r\ncheck', 0, 0, 0, 0),
    (2001, 200, 2, 'Zero\npoint', 0, 0, 0, 0), (2002, 200, 1, 'Inspect', 0, 0, 0, 0);
INSERT INTO inventory VALUES (1, 2, 'Climate chamber A', 'Blue '), (2, 7, 'Climate chamber B', 'pink'),
    (3, 9, 'Shock table', NULL);
INSERT INTO inventory_step_usage VALUES (1, 1002), (2, 1003);
INSERT INTO inventory_step_planning VALUES (2, 1002), (3, 2001);
INSERT INTO sensor_data VALUES ('192.168.1.166', 21.5, 40.0, '2026-01-01 10:00:00'),
    ('192.168.1.166', 22.25, 45.5, '2026-01-02 10:00:00'), ('10.0.0.5', 30.0, 80.0, '2026-01-03 10:00:00');
