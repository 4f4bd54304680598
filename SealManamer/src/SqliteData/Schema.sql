Create Table SealUser (UserName nvarchar(100) Primary Key, UserPwd nvarchar(100), UserRemark nvarchar(10));
Create Table Seal (SealId nvarchar(32) Primary Key, SealType nvarchar(100));
Create Table SealDepartment (DepartmentName nvarchar(100) Primary Key);
Create Table SealPerson (PersonId nvarchar(32) Primary Key, PersonName nvarchar(100), PersonType nvarchar(10));
Create Table SealNote (NoteId nvarchar(32) Primary Key, SealType nvarchar(100), SealDepartment nvarchar(100), SignApplyer nvarchar(100), SignApprover nvarchar(100), SealOperator nvarchar(100), SignNumber int, SignTime datetime, SignReason nvarchar(500));
Create Table SealFile (FileId nvarchar(32) Primary Key, NoteId nvarchar(32), FileName nvarchar(260), FileSuffix nvarchar(20), FileType nvarchar(10));
Create Table SealFileData (FileId nvarchar(32) Primary Key, FileData blob);
Create Table CodeTemp (TempId nvarchar(32) Primary Key, TempName nvarchar(100), TempContent nvarchar(2000));
