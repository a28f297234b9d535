-- Install script of the application 'Demo' (stored in databases.app_install_script, run by
-- databases.create_application in the schema of the calling role).
-- Windows: 1 Items (list, in the menu) with grid 2 over window 3 Item (text, number, date, check and
-- combo fields); the combo 8 picks a record of window 9 Category through dale (key FK1 -> FK2);
-- 16 Categories (list, no menu: the main window's left panel) with grid 17 over window 9.
-- Grid and field windows: Items opens at login and offers two filters; Item saves & adds new, its combo opens
-- or adds a category, 2003 attaches a file, an LSON script, a notification and a fillable sheet (meta_file
-- 2000, loaded by load.sh); Category's grid 2000 lists its items through dale in two groups (FK2 main
-- category, FK10 also listed in): add existing, copy, groups, delete refused for more than 5 pieces.

CREATE TABLE demo_item (
    id             integer PRIMARY KEY,
    validfrom      timestamp NOT NULL,
    lastchange     timestamp NOT NULL,
    validto        timestamp,
    createdbyfk    integer NOT NULL DEFAULT -1 REFERENCES app_user (userid),
    changedbyfk    integer NOT NULL DEFAULT -1 REFERENCES app_user (userid),
    isrecordclosed varchar(5),
    issystemrecord varchar(5),
    name           varchar(255),
    quantity       double precision,
    itemdate       timestamp,
    active         varchar(5)
);
CREATE SEQUENCE demo_item_id_seq;

CREATE TABLE demo_category (
    id             integer PRIMARY KEY,
    validfrom      timestamp NOT NULL,
    lastchange     timestamp NOT NULL,
    validto        timestamp,
    createdbyfk    integer NOT NULL DEFAULT -1 REFERENCES app_user (userid),
    changedbyfk    integer NOT NULL DEFAULT -1 REFERENCES app_user (userid),
    isrecordclosed varchar(5),
    issystemrecord varchar(5),
    name           varchar(255)
);
CREATE SEQUENCE demo_category_id_seq;

ALTER TABLE dale ADD COLUMN fk1 integer REFERENCES demo_item (id),
                 ADD COLUMN fk2 integer REFERENCES demo_category (id);

INSERT INTO demo_category (id, validfrom, lastchange, name) VALUES
    (1, now(), now(), 'Food'), (2, now(), now(), 'Tools'), (3, now(), now(), 'Books');
INSERT INTO demo_item (id, validfrom, lastchange, name, quantity, itemdate, active) VALUES
    (1, now(), now(), 'Apple', 10, '2024-01-15', 'True'),
    (2, now(), now(), 'Hammer', 2.5, '2024-02-01', 'False');
INSERT INTO dale (fk1, fk2) VALUES (1, 1), (2, 2);
SELECT setval('demo_category_id_seq', 3), setval('demo_item_id_seq', 2);

INSERT INTO meta_element (elementid, elementname) VALUES
    (1, 'Items'), (2, 'ItemsGrid'), (3, 'Item'), (4, 'ItemName'), (5, 'ItemQuantity'), (6, 'ItemDate'),
    (7, 'ItemActive'), (8, 'ItemCategory'), (9, 'Category'), (10, 'CategoryName'),
    (11, 'ColName'), (12, 'ColQuantity'), (13, 'ColDate'), (14, 'ColActive'), (15, 'ColCategory'),
    (16, 'Categories'), (17, 'CategoriesGrid'), (18, 'ColCategoryName');
SELECT setval('meta_element_elementid_seq', 18);

WITH v AS (
    SELECT x.*, nextval('meta_property_propertyid_seq')::integer AS id
      FROM (VALUES
        (-2, 'MinAppVersion', '01.00.000.00', 'False'),
        (-2, 'MaxAppVersion', '99.99.999.99', 'False'),
        (-2, 'DefaultDBTimeOut', '60', 'False'),
        (1, 'ElementType', '$app\MetaApp.dll@nsMetaApp.FormMeta', 'True'),
        (1, 'Text', 'Items', 'False'),
        (1, 'Size', '640, 420', 'False'),
        (2, 'ElementType', '$app\MetaComponents.dll@nsMetaComponents.MetaAdvancedGridWithLabel', 'True'),
        (2, 'DisplayData', 'All', 'True'),
        (2, 'Caption', 'Items', 'False'),
        (2, 'Dock', 'Fill', 'False'),
        (3, 'ElementType', '$app\MetaApp.dll@nsMetaApp.FormMeta', 'True'),
        (3, 'ElementData', 'demo_item', 'True'),
        (3, 'MasterKeyFk', '1', 'True'),
        (3, 'Text', 'Item', 'False'),
        (3, 'Size', '440, 350', 'False'),
        (4, 'ElementType', '$app\MetaComponents.dll@nsMetaComponents.MetaTextBoxWithLabel', 'True'),
        (4, 'ElementData', 'name', 'True'),
        (4, 'DataProperty', 'Text', 'True'),
        (4, 'Caption', 'Name', 'False'),
        (4, 'Location', '10, 10', 'False'),
        (4, 'Width', '400', 'False'),
        (5, 'ElementType', '$app\MetaComponents.dll@nsMetaComponents.MetaNumberBoxWithLabel', 'True'),
        (5, 'ElementData', 'quantity', 'True'),
        (5, 'DataProperty', 'Value', 'True'),
        (5, 'Caption', 'Quantity', 'False'),
        (5, 'Location', '10, 60', 'False'),
        (5, 'Width', '200', 'False'),
        (6, 'ElementType', '$app\MetaComponents.dll@nsMetaComponents.MetaDateTimePickerWithLabel', 'True'),
        (6, 'ElementData', 'itemdate', 'True'),
        (6, 'DataProperty', 'Value', 'True'),
        (6, 'Caption', 'Date', 'False'),
        (6, 'Location', '10, 110', 'False'),
        (6, 'Width', '200', 'False'),
        (7, 'ElementType', '$app\MetaComponents.dll@nsMetaComponents.MetaCheckBox', 'True'),
        (7, 'ElementData', 'active', 'True'),
        (7, 'DataProperty', 'Checked', 'True'),
        (7, 'Text', 'Active', 'False'),
        (7, 'Location', '230, 130', 'False'),
        (8, 'ElementType', '$app\MetaComponents.dll@nsMetaComponents.MetaComboBoxWithLabel', 'True'),
        (8, 'ElementData', 'coalesce($srctab.name||'''','''')', 'True'),
        (8, 'DataProperty', 'SelectedValue', 'True'),
        (8, 'DisplayData', 'All', 'True'),
        (8, 'RefTabDale', 'dale', 'True'),
        (8, 'Caption', 'Category', 'False'),
        (8, 'Location', '10, 160', 'False'),
        (8, 'Width', '400', 'False'),
        (9, 'ElementType', '$app\MetaApp.dll@nsMetaApp.FormMeta', 'True'),
        (9, 'ElementData', 'demo_category', 'True'),
        (9, 'MasterKeyFk', '2', 'True'),
        (9, 'Text', 'Category', 'False'),
        (9, 'Size', '440, 420', 'False'),
        (10, 'ElementType', '$app\MetaComponents.dll@nsMetaComponents.MetaTextBoxWithLabel', 'True'),
        (10, 'ElementData', 'name', 'True'),
        (10, 'DataProperty', 'Text', 'True'),
        (10, 'Caption', 'Name', 'False'),
        (10, 'Location', '10, 10', 'False'),
        (10, 'Width', '400', 'False'),
        (11, 'ElementType', '$app\Components.dll@nsComponents.AdvancedGridTextColumn', 'True'),
        (11, 'DataDefault', 'c11', 'True'),
        (11, 'Caption', 'Name', 'False'),
        (11, 'VisibleIndex', '100', 'False'),
        (12, 'ElementType', '$app\Components.dll@nsComponents.AdvancedGridNumberColumn', 'True'),
        (12, 'DataDefault', 'c12', 'True'),
        (12, 'Caption', 'Quantity', 'False'),
        (12, 'VisibleIndex', '200', 'False'),
        (13, 'ElementType', '$app\Components.dll@nsComponents.AdvancedGridDateColumn', 'True'),
        (13, 'DataDefault', 'c13', 'True'),
        (13, 'Caption', 'Date', 'False'),
        (13, 'VisibleIndex', '300', 'False'),
        (14, 'ElementType', '$app\Components.dll@nsComponents.AdvancedGridCheckColumn', 'True'),
        (14, 'DataDefault', 'c14', 'True'),
        (14, 'Caption', 'Active', 'False'),
        (14, 'VisibleIndex', '400', 'False'),
        (15, 'ElementType', '$app\Components.dll@nsComponents.AdvancedGridTextColumn', 'True'),
        (15, 'DataDefault', 'c15', 'True'),
        (15, 'Caption', 'Category', 'False'),
        (15, 'VisibleIndex', '500', 'False'),
        -- a main window without a menu: the main window's left panel lists it
        (16, 'ElementType', '$app\MetaApp.dll@nsMetaApp.FormMeta', 'True'),
        (16, 'Text', 'Categories', 'False'),
        (16, 'Size', '440, 300', 'False'),
        (17, 'ElementType', '$app\MetaComponents.dll@nsMetaComponents.MetaAdvancedGridWithLabel', 'True'),
        (17, 'DisplayData', 'All', 'True'),
        (17, 'Caption', 'Categories', 'False'),
        (17, 'Dock', 'Fill', 'False'),
        (18, 'ElementType', '$app\Components.dll@nsComponents.AdvancedGridTextColumn', 'True'),
        (18, 'DataDefault', 'c18', 'True'),
        (18, 'Caption', 'Name', 'False'),
        (18, 'VisibleIndex', '100', 'False')
      ) x (elementfk, propertyname, propertyvalue, ismetaproperty)),
ins AS (
    INSERT INTO meta_property (propertyid, propertyname, propertyvalue, ismetaproperty)
    SELECT id, propertyname, propertyvalue, ismetaproperty FROM v)
INSERT INTO mele_element_property (elementfk, propertyfk) SELECT elementfk, id FROM v;

-- (child, parent): window contents, grid columns, the windows a grid or combo shows, the field of a column
INSERT INTO mele_elements (elementfk, parentelementfk) VALUES
    (2, 1), (3, 2), (4, 3), (5, 3), (6, 3), (7, 3), (8, 3), (9, 8), (10, 9),
    (11, 2), (12, 2), (13, 2), (14, 2), (15, 2),
    (4, 11), (5, 12), (6, 13), (7, 14), (8, 15),
    (17, 16), (9, 17), (18, 17), (10, 18);

INSERT INTO meta_key (keyid, keyvalue) VALUES (1, 'FK1'), (2, 'FK2');
SELECT setval('meta_key_keyid_seq', 2);
INSERT INTO meta_egk_info (egkinfoid, egkname) VALUES (1, 'Link_1_2');
SELECT setval('meta_egk_info_egkinfoid_seq', 1);
INSERT INTO mele_elem_group_keys (elementfk, sourcekeyfk, destkeyfk, egkinfofk, egktypefk)
SELECT 8, 1, 2, 1, egktypeid FROM meta_egk_type WHERE egktypename = 'STANDARD';

INSERT INTO meta_menu (menuid, menutext) VALUES (1, 'Demo');
SELECT setval('meta_menu_menuid_seq', 1);
INSERT INTO mele_element_menu (menufk, elementfk) VALUES (1, 1);

-- Timesheets (reports 200 and 300, FormMeta.FormEvents.cs ExportVykazySumar / ExportCRMVykazySumar): window 2100
-- on its own table (a window without data hides its toolbar) with grid 60 (columns 62, 177, 65, 139,
-- 140, 63) and grid 3316 (columns 3366, 3318, 3321, 3320, 3375, 3376, 3319) over window 2101 Task.
CREATE TABLE demo_timesheet (
    id             integer PRIMARY KEY,
    validfrom      timestamp NOT NULL,
    lastchange     timestamp NOT NULL,
    validto        timestamp,
    createdbyfk    integer NOT NULL DEFAULT -1 REFERENCES app_user (userid),
    changedbyfk    integer NOT NULL DEFAULT -1 REFERENCES app_user (userid),
    isrecordclosed varchar(5),
    issystemrecord varchar(5),
    name           varchar(255)
);
CREATE SEQUENCE demo_timesheet_id_seq;

CREATE TABLE demo_task (
    id             integer PRIMARY KEY,
    validfrom      timestamp NOT NULL,
    lastchange     timestamp NOT NULL,
    validto        timestamp,
    createdbyfk    integer NOT NULL DEFAULT -1 REFERENCES app_user (userid),
    changedbyfk    integer NOT NULL DEFAULT -1 REFERENCES app_user (userid),
    isrecordclosed varchar(5),
    issystemrecord varchar(5),
    campaign       varchar(255),
    task           varchar(255),
    created        timestamp,
    author         varchar(255),
    requester      varchar(255),
    solver         varchar(255),
    hours          double precision
);
CREATE SEQUENCE demo_task_id_seq;

ALTER TABLE dale ADD COLUMN fk20 integer REFERENCES demo_timesheet (id),
                 ADD COLUMN fk21 integer REFERENCES demo_task (id);

INSERT INTO demo_timesheet (id, validfrom, lastchange, name) VALUES (1, now(), now(), 'March 2024');
INSERT INTO demo_task (id, validfrom, lastchange, campaign, task, created, author, requester, solver, hours) VALUES
    (1, now(), now(), 'Billing', 'Invoice import', '2024-03-04 09:30', 'Anna', 'Peter', 'Jana', 2.5),
    (2, now(), now(), 'Billing', 'Invoice import', '2024-03-04 14:00', 'Anna', 'Peter', 'Jana', 1.25),
    (3, now(), now(), 'Billing', 'Invoice import', '2024-03-04 16:00', 'Anna', 'Peter', 'Marek', 4),
    (4, now(), now(), 'Warehouse', 'Stock report', '2024-03-05 08:00', 'Peter', 'Anna', 'Jana', 0.5);
INSERT INTO dale (fk20) VALUES (1);
INSERT INTO dale (fk21) SELECT id FROM demo_task;
SELECT setval('demo_timesheet_id_seq', (SELECT max(id) FROM demo_timesheet)),
       setval('demo_task_id_seq', (SELECT max(id) FROM demo_task));

INSERT INTO meta_element (elementid, elementname) VALUES
    (2100, 'Timesheet'), (60, 'TasksGrid'), (3316, 'CampaignTasksGrid'), (2101, 'Task'),
    (2102, 'TaskCampaign'), (2103, 'TaskName'), (2104, 'TaskCreated'), (2105, 'TaskAuthor'),
    (2106, 'TaskRequester'), (2107, 'TaskSolver'), (2108, 'TaskHours'),
    (62, 'ColTask'), (177, 'ColCreated'), (65, 'ColAuthor'), (139, 'ColRequester'), (140, 'ColSolver'), (63, 'ColHours'),
    (3366, 'ColCampaign'), (3318, 'ColCampaignTask'), (3321, 'ColCampaignCreated'), (3320, 'ColCampaignAuthor'),
    (3375, 'ColCampaignRequester'), (3376, 'ColCampaignSolver'), (3319, 'ColCampaignHours');
SELECT setval('meta_element_elementid_seq', (SELECT max(elementid) FROM meta_element));

WITH v AS (
    SELECT x.*, nextval('meta_property_propertyid_seq')::integer AS id
      FROM (VALUES
        (2100, 'ElementType', '$app\MetaApp.dll@nsMetaApp.FormMeta', 'True'),
        (2100, 'ElementData', 'demo_timesheet', 'True'),
        (2100, 'MasterKeyFk', '20', 'True'),
        (2100, 'Reports', '200;300', 'False'),
        (2100, 'Text', 'Timesheet', 'False'),
        (2100, 'Size', '760, 520', 'False'),
        (60, 'ElementType', '$app\MetaComponents.dll@nsMetaComponents.MetaAdvancedGridWithLabel', 'True'),
        (60, 'DisplayData', 'All', 'True'),
        (60, 'Caption', 'Tasks', 'False'),
        (60, 'Dock', 'Top', 'False'),
        (60, 'Height', '220', 'False'),
        (3316, 'ElementType', '$app\MetaComponents.dll@nsMetaComponents.MetaAdvancedGridWithLabel', 'True'),
        (3316, 'DisplayData', 'All', 'True'),
        (3316, 'Caption', 'Tasks by campaign', 'False'),
        (3316, 'Dock', 'Fill', 'False'),
        (2101, 'ElementType', '$app\MetaApp.dll@nsMetaApp.FormMeta', 'True'),
        (2101, 'ElementData', 'demo_task', 'True'),
        (2101, 'MasterKeyFk', '21', 'True'),
        (2101, 'Text', 'Task', 'False'),
        (2101, 'Size', '440, 480', 'False')
      ) x (elementfk, propertyname, propertyvalue, ismetaproperty)
    UNION ALL
    SELECT f.id, p.*, nextval('meta_property_propertyid_seq')::integer
      FROM (VALUES (2102, 'campaign', 'Text', 'Campaign', 'MetaTextBoxWithLabel'),
                   (2103, 'task', 'Text', 'Task', 'MetaTextBoxWithLabel'),
                   (2104, 'created', 'Value', 'Created', 'MetaDateTimePickerWithLabel'),
                   (2105, 'author', 'Text', 'Author', 'MetaTextBoxWithLabel'),
                   (2106, 'requester', 'Text', 'Requester', 'MetaTextBoxWithLabel'),
                   (2107, 'solver', 'Text', 'Solver', 'MetaTextBoxWithLabel'),
                   (2108, 'hours', 'Value', 'Hours', 'MetaNumberBoxWithLabel')) f (id, data, prop, caption, type),
           LATERAL (VALUES ('ElementType', '$app\MetaComponents.dll@nsMetaComponents.' || f.type, 'True'),
                           ('ElementData', f.data, 'True'), ('DataProperty', f.prop, 'True'),
                           ('Caption', f.caption, 'False'), ('Location', '10, ' || (f.id - 2102) * 50 + 10, 'False'),
                           ('Width', '400', 'False')) p (propertyname, propertyvalue, ismetaproperty)
    UNION ALL
    SELECT c.id, p.*, nextval('meta_property_propertyid_seq')::integer
      FROM (VALUES (62, 'Text', 'Task', 100), (177, 'Date', 'Created', 200), (65, 'Text', 'Author', 300),
                   (139, 'Text', 'Requester', 400), (140, 'Text', 'Solver', 500), (63, 'Number', 'Hours', 600),
                   (3366, 'Text', 'Campaign', 50), (3318, 'Text', 'Task', 100), (3321, 'Date', 'Created', 200),
                   (3320, 'Text', 'Author', 300), (3375, 'Text', 'Requester', 400), (3376, 'Text', 'Solver', 500),
                   (3319, 'Number', 'Hours', 600)) c (id, type, caption, idx),
           LATERAL (VALUES ('ElementType', '$app\Components.dll@nsComponents.AdvancedGrid' || c.type || 'Column', 'True'),
                           ('DataDefault', 'c' || c.id, 'True'), ('Caption', c.caption, 'False'),
                           ('VisibleIndex', c.idx::text, 'False')) p (propertyname, propertyvalue, ismetaproperty)),
ins AS (
    INSERT INTO meta_property (propertyid, propertyname, propertyvalue, ismetaproperty)
    SELECT id, propertyname, propertyvalue, ismetaproperty FROM v)
INSERT INTO mele_element_property (elementfk, propertyfk) SELECT elementfk, id FROM v;

INSERT INTO mele_elements (elementfk, parentelementfk) VALUES
    (60, 2100), (3316, 2100), (2101, 60), (2101, 3316),
    (2102, 2101), (2103, 2101), (2104, 2101), (2105, 2101), (2106, 2101), (2107, 2101), (2108, 2101),
    (62, 60), (177, 60), (65, 60), (139, 60), (140, 60), (63, 60),
    (3366, 3316), (3318, 3316), (3321, 3316), (3320, 3316), (3375, 3316), (3376, 3316), (3319, 3316),
    (2103, 62), (2104, 177), (2105, 65), (2106, 139), (2107, 140), (2108, 63),
    (2102, 3366), (2103, 3318), (2104, 3321), (2105, 3320), (2106, 3375), (2107, 3376), (2108, 3319);

INSERT INTO meta_key (keyid, keyvalue) VALUES (20, 'FK20'), (21, 'FK21');
SELECT setval('meta_key_keyid_seq', (SELECT max(keyid) FROM meta_key));

INSERT INTO meta_menu (menuid, menutext) VALUES (20, 'Timesheets');
SELECT setval('meta_menu_menuid_seq', (SELECT max(menuid) FROM meta_menu));
INSERT INTO mele_element_menu (menufk, elementfk) VALUES (20, 2100);

-- grid and field windows (ids 2000-2099, keys and menus 10-19)
ALTER TABLE demo_item ADD COLUMN attachmentfk integer DEFAULT -1; -- the file box's no file: a NULL reads as changed
ALTER TABLE dale ADD COLUMN fk10 integer REFERENCES demo_category (id);
INSERT INTO dale (fk1, fk10) VALUES (1, 2);
INSERT INTO meta_element (elementid, elementname) VALUES
    (2000, 'CategoryItems'), (2001, 'ColItemName'), (2002, 'ColItemQuantity'), (2003, 'ItemAttachment');
SELECT setval('meta_element_elementid_seq', (SELECT max(elementid) FROM meta_element));
WITH v AS (
    SELECT x.*, nextval('meta_property_propertyid_seq')::integer AS id
      FROM (VALUES
        (1, 'OpenOnConnection', 'True', 'False'),
        (2, 'SaveUserFilter', 'True', 'False'),
        (3, 'ButtonSaveAndAddNewRecordVisible', 'True', 'False'),
        (3, 'FillableDocuments', '2000,Item sheet', 'False'),
        (3, 'LsonScript', '{"Element": 7, "Event": "CheckedChanged", "Action": {"Element": 5, "Property": "Enabled", "Value": {"Element": 7, "Property": "Checked"}}}', 'False'),
        (8, 'ButtonNewVisible', 'True', 'False'),
        (8, 'ButtonEditVisible', 'True', 'False'),
        (2000, 'ElementType', '$app\MetaComponents.dll@nsMetaComponents.MetaAdvancedGridWithLabel', 'True'),
        (2000, 'RefTabDale', 'dale', 'True'),
        (2000, 'Caption', 'Items', 'False'),
        (2000, 'Location', '10, 60', 'False'),
        (2000, 'Size', '410, 280', 'False'),
        (2000, 'DeleteCondition', 'SELECT CASE WHEN quantity > 5 THEN ''An item with more than 5 pieces stays.'' END FROM demo_item WHERE id = @refrecordid', 'False'),
        (2001, 'ElementType', '$app\Components.dll@nsComponents.AdvancedGridTextColumn', 'True'),
        (2001, 'DataDefault', 'c2001', 'True'),
        (2001, 'Caption', 'Name', 'False'),
        (2001, 'VisibleIndex', '100', 'False'),
        (2002, 'ElementType', '$app\Components.dll@nsComponents.AdvancedGridNumberColumn', 'True'),
        (2002, 'DataDefault', 'c2002', 'True'),
        (2002, 'Caption', 'Quantity', 'False'),
        (2002, 'VisibleIndex', '200', 'False'),
        (2003, 'ElementType', '$app\MetaComponents.dll@nsMetaComponents.MetaFileBox', 'True'),
        (2003, 'ElementData', 'attachmentfk', 'True'),
        (2003, 'DataProperty', 'FileId', 'True'),
        (2003, 'Caption', 'Attachment', 'False'),
        (2003, 'Location', '10, 210', 'False'),
        (2003, 'Width', '400', 'False')
      ) x (elementfk, propertyname, propertyvalue, ismetaproperty)),
ins AS (
    INSERT INTO meta_property (propertyid, propertyname, propertyvalue, ismetaproperty)
    SELECT id, propertyname, propertyvalue, ismetaproperty FROM v)
INSERT INTO mele_element_property (elementfk, propertyfk) SELECT elementfk, id FROM v;
INSERT INTO mele_elements (elementfk, parentelementfk) VALUES
    (2000, 9), (3, 2000), (2001, 2000), (2002, 2000), (4, 2001), (5, 2002), (2003, 3);
INSERT INTO meta_key (keyid, keyvalue) VALUES (10, 'FK10');
SELECT setval('meta_key_keyid_seq', (SELECT max(keyid) FROM meta_key));
INSERT INTO meta_egk_info (egkinfoid, egkname) VALUES (10, 'Main category'), (11, 'Also listed in');
SELECT setval('meta_egk_info_egkinfoid_seq', (SELECT max(egkinfoid) FROM meta_egk_info));
INSERT INTO mele_elem_group_keys (elementfk, sourcekeyfk, destkeyfk, egkinfofk, egktypefk)
SELECT 2000, k.source, 1, k.info, egktypeid FROM meta_egk_type, (VALUES (2, 10), (10, 11)) k (source, info)
 WHERE egktypename = 'STANDARD';
-- filters offered on the Items grid (Ctrl+1 to Ctrl+3; "Out of stock" matches no demo item), for every user
INSERT INTO app_filter (filterid, filtername, filtervalue, filterpriority) VALUES
    (2000, 'More than 3 pieces', '[c12] > 3', 1), (2001, 'Apples', '[c11] = ''Apple''', 1), (2100, 'Out of stock', '[c12] = 0', 1);
SELECT setval('app_filter_filterid_seq', (SELECT max(filterid) FROM app_filter));
INSERT INTO dale_app_area (elementfk, filterfk) VALUES (2, 2000), (2, 2001), (2, 2100);
-- a notification queued when an item is added, and when one is added to a category
INSERT INTO meta_notification (notificationid, notificationname, sqlselect) VALUES
    (2000, 'New item', 'SELECT ''stock@example.com'', ''New item '' || name, ''Item '' || name || '' was added.'' FROM demo_item WHERE id = @recordid'),
    (2001, 'Item in a category', 'SELECT ''stock@example.com'', ''Item in '' || c.name, i.name || '' is now in '' || c.name || ''.'' FROM demo_item i, demo_category c WHERE c.id = @recordid AND i.id = @refrecordid');
SELECT setval('meta_notification_notificationid_seq', (SELECT max(notificationid) FROM meta_notification));
INSERT INTO mele_element_notification (notificationfk, elementfk) VALUES (2000, 3), (2001, 2000);

SELECT compile_metadata();
