CREATE TABLE user (Id INTEGER PRIMARY KEY AUTOINCREMENT, username TEXT, password TEXT, email_address TEXT, phone_no TEXT, role TEXT);
CREATE TABLE Product (pid INTEGER PRIMARY KEY AUTOINCREMENT, name TEXT, price TEXT, category TEXT, description TEXT);
CREATE TABLE Category (cid INTEGER PRIMARY KEY AUTOINCREMENT, name TEXT);
CREATE TABLE [order] ([key] INTEGER PRIMARY KEY AUTOINCREMENT, cid INTEGER, pid INTEGER, quantity INTEGER, total INTEGER);
INSERT INTO user VALUES (1, 'admin', 'admin', 'admin@laptopdeals.local', '0000000000', 'Admin');
INSERT INTO Category (name) VALUES ('Apple'), ('HP'), ('Dell'), ('Sony'), ('Acer'), ('Toshiba');
INSERT INTO Product VALUES (1, 'MacBook Air', '1000', 'Apple', '13-inch laptop');
