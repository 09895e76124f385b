-- A small restaurant for the waiter-app messages (messages.jsonl), added to the shipped seed
-- (store 1, user admin / 123456, hub http://127.0.0.1): menu with tasks and add-ons, tables, a
-- member of a 90% grade, a common remark and print scheme 1 (set.ini SystemPara/printscheme_id).
INSERT INTO corecmsfoodcategory (id, name, sort) VALUES (1, '热菜', 1), (2, '饮品', 2);
INSERT INTO corecmsfood (id, foodTypeId, name, price) VALUES (1, 1, '宫保鸡丁', 30), (2, 2, '可乐', 5);
INSERT INTO corecmsfoodtask (id, name, price) VALUES (1, '微辣', 0), (2, '加大份', 3);
INSERT INTO corecmsfooddetailtask (foodId, taskId) VALUES (1, 1), (1, 2);
INSERT INTO corecmsfoodfeed (id, name, price) VALUES (1, '加蛋', 2);
INSERT INTO corecmsfooddetailfeed (foodId, feedId) VALUES (1, 1);
INSERT INTO corecmsfoodtag (type, name) VALUES (1, '少冰');
INSERT INTO corecmsfooddeskcategory (id, name) VALUES (1, '大厅');
INSERT INTO corecmsfooddesk (id, categoryId, name) VALUES (1, 1, 'A1'), (2, 1, 'A2');
INSERT INTO corecmsusergrade (id, name, discountValue) VALUES (1, '金卡', 90);
INSERT INTO corecmsuser (id, nickName, grade, balance, point) VALUES (1, '张三', 1, 100, 0);
INSERT INTO corecmsprintschemedetail (printSchemeId, printschemeName, billtypeId, templateId) VALUES (1, '前台', 1, 1), (1, '前台', 2, 0), (1, '前台', 3, 0);
INSERT INTO corecmsprintbilltemplate (id, billtypeId, name) VALUES (1, 1, '结算单');
