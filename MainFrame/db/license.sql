-- license : 단말기 MAC 주소(하이픈 없음)별 사용 여부 (Y/N)
CREATE TABLE LICENSE(MAC_ADDR TEXT, USE TEXT);
