CREATE TABLE users (
    id int IDENTITY(1,1) PRIMARY KEY,
    first_name nvarchar(50),
    last_name nvarchar(50),
    phone nvarchar(20),
    email nvarchar(100),
    username nvarchar(50),
    password nvarchar(100),
    city nvarchar(50),
    address nvarchar(200),
    gender nvarchar(10),
    birth_date nvarchar(20),
    job nvarchar(50),
    nick_name nvarchar(20),
    admin bit NOT NULL DEFAULT 0
);

CREATE TABLE bills (
    user_id int,
    amount int
);

INSERT INTO users (first_name, last_name, email, username, password, admin) VALUES ('admin', 'admin', 'admin@example.com', 'admin', 'S292Wrnno5D3MhVpBqvmwA==:Ic5nfVEDr8qE75BaDjSI2b0sCfxlfKsOEWeQOOQlM2Y=', 1);
