-- Schema of the agenda database (T-SQL): the tables and columns that the Dal classes use, and the
-- contact types that a user picks from.
create table Usuario (
    IdUsuario int identity(1,1) primary key,
    Nome nvarchar(100) not null,
    Email nvarchar(100) not null,
    Senha nvarchar(32) not null
);

create table TipoContato (
    IdTipo int identity(1,1) primary key,
    Tipo nvarchar(50) not null
);

create table Contato (
    IdContato int identity(1,1) primary key,
    Nome nvarchar(100) not null,
    Email nvarchar(100),
    Telefone nvarchar(20),
    IdTipo int not null references TipoContato(IdTipo),
    IdUsuario int not null references Usuario(IdUsuario)
);

create table Endereco (
    IdEndereco int identity(1,1) primary key,
    Logradouro nvarchar(150),
    Complemento nvarchar(100),
    Cidade nvarchar(100),
    Estado nvarchar(2),
    Cep nvarchar(9),
    IdContato int not null references Contato(IdContato)
);

create table Tarefa (
    IdTarefa int identity(1,1) primary key,
    Titulo nvarchar(100) not null,
    Descricao nvarchar(500),
    Data datetime not null,
    Prioridade nvarchar(20),
    IdUsuario int not null references Usuario(IdUsuario)
);

insert into TipoContato(Tipo) values ('Amigo'), ('Família'), ('Trabalho');
